/*
 * Shows the current environment chunk's intensity on the attached label, but only in debug builds
 * with survival mode active; in every other case Start deactivates the object.
 */
using Rust.UI;
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class UIIntensity : MonoBehaviour
{
    private UILabel m_label;

    public UILabel Label
    { 
        get
        {
            m_label = m_label ?? GetComponent<UILabel>();
            return m_label; 
        }
    }

    /// <summary>
    /// Starts at -1 so the first chunk reading updates the label; after that the text is rebuilt
    /// only when the intensity changes.
    /// </summary>
    private int m_prevIntensity = -1;
    private void Start()
    {
        if(Game.Instance() == null || !Game.Instance().SurvivalMode || !Debug.isDebugBuild)
        {
            this.gameObject.SetActive(false);
        }
    }
    private void Update()
    {
        if(Game.Instance() != null && Game.Instance().EnvironmentManager != null)
        {
            EnvironmentManager.ChunkInstanceInfo chunk = Game.Instance().EnvironmentManager.CurrentChunk;
            if(chunk != null)
            {
                if (chunk.Intensity != m_prevIntensity)
                { 
                    Label.Text = "Intensity " + chunk.Intensity.ToString();
                    m_prevIntensity = chunk.Intensity;
                }
            }
        }
    }
}
