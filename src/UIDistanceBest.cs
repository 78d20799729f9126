/*
 * Shows the stored best survival distance in a label each frame while active, and hides the label
 * outside survival mode.
 */
using UnityEngine;
using Rust.UI;

[RequireComponent(typeof(UILabel))]
public class UIDistanceBest : MonoBehaviour
{
    private UILabel             m_label;
    private float               m_bestDistance;
    private bool                m_active = true;

    public UILabel Label
    {
        get {
            m_label = m_label ?? GetComponent<UILabel>();
            return m_label;
        }
    }
    
    public float BestDistance 
    { 
        get { return m_bestDistance; }
    }
	
	// Use this for initialization
	void Start ()
    {
        // The best distance is read only here, with 0 when the key is absent, so a best saved
        // later is not shown until Start runs again.
        m_bestDistance = PlayerPrefs.GetFloat("Survival_DistanceTraveled", 0.0f);
        if (!Game.Instance().SurvivalMode)
        {
            Label.Hide(true);
            m_active = false;
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (m_active)
        {
            // A stored 87.24 shows as "BEST: 87.2 m".
            Label.Text = string.Format("BEST: {0:F1} m", BestDistance);
        }
        else
        {
            Label.Text = string.Empty;
        }
	}
    
    public void SetActive(bool active)
    {
        m_active = active;
    }
}
