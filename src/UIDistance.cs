/*
 * Shows the game's distance travelled in a label each frame while active, and hides the label
 * outside survival mode.
 */
using UnityEngine;
using Rust.UI;

[RequireComponent(typeof(UILabel))]
public class UIDistance : MonoBehaviour
{
    private UILabel             m_label;
    private bool                m_active = true;
    
    public UILabel Label
    {
        get {
            // The label is looked up once and then cached.
            m_label = m_label ?? GetComponent<UILabel>();
            return m_label;
        }
    }
    
    public float DistanceTraveled 
    { 
        get { return Game.Instance().DistanceTraveled; }
    }

    // Use this for initialization
    void Start ()
    {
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
            // Shows one decimal place, so 12.34 reads "12.3 m"; when inactive, the label is
            // blanked every frame instead.
            Label.Text = string.Format("{0:F1} m", DistanceTraveled);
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
