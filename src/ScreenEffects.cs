/*
 * Plays a one-shot vignette and chromatic aberration pulse on the main camera's image effect.
 * Start looks up the effect component and, if m_autoStart is set, calls Activate. Activate starts
 * two Go tweens that drive the wrapper properties along their curves. Each tween calls Clear when
 * it completes. If the component is missing, Activate does nothing.
 */
using UnityEngine;

public class ScreenEffects : MonoBehaviour {


    public bool m_autoStart = true;

    public float m_chromaticAbberationIntensity;
    public float m_vignetteIntensity;

    public float m_vignetteDuration;
    public float m_chromaticAbberationDuration;

    public AnimationCurve m_vignetteCurve;
    public AnimationCurve m_chromaticAberrationCurve;

    private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration m_vignetting;


    /// <summary>
    /// These wrapper properties exist so the tweens can set the effect by name, so the strings
    /// passed to floatProp must match them exactly.
    /// </summary>
    public float vignetteIntensity
    {
        get
        {
            return m_vignetting.intensity;
        }
        set
        {
            m_vignetting.intensity = value;
        }
    }

    public float chromaticAbberation
    {
        get
        {
            return m_vignetting.chromaticAberration;
        }
        set
        {
            m_vignetting.chromaticAberration = value;
        }
    }

	// Use this for initialization
	void Start () {
        m_vignetting = Game.Instance().MainCamera.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();

        if (m_autoStart)
        {
            Activate();
        }
	}


    public void Activate()
    {
        if (m_vignetting != null)
        {
            Go.to(this, m_vignetteDuration, new GoTweenConfig().floatProp("vignetteIntensity", m_vignetteIntensity, true).setEaseCurve(m_vignetteCurve)
                .onComplete(Clear));

            Go.to(this, m_chromaticAbberationDuration, new GoTweenConfig().floatProp("chromaticAbberation", m_chromaticAbberationIntensity, true).setEaseCurve(m_chromaticAberrationCurve)
                .onComplete(Clear));
        }
    }

    /// <summary>
    /// Runs once per finished tween, so it can run twice. Each time it sets both effects to fixed
    /// values (aberration 0, intensity 5) rather than to the values they had before.
    /// </summary>
    public void Clear(AbstractGoTween at)
    {
        chromaticAbberation = 0;

        vignetteIntensity = 5;
    }
}
