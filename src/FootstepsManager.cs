/*
 * Plays a footstep sound each time the sibling AnimEventManager raises its footstep event. Start
 * prefers the current level's footstep audio and falls back to the default clip. SetFootsteps
 * keeps one instantiated copy of the chosen clip, parented under this transform.
 */
using UnityEngine;

public class FootstepsManager : MonoBehaviour
{
    public AudioEventRandom m_defaultClip;
    private AudioEventRandom m_footstepClip;

    private AnimEventManager m_eventManager;

    void Awake()
    {
        m_eventManager = GetComponent<AnimEventManager>();
    }

    void Start()
    {
        if (Game.Instance().LevelBehavior != null)
        {
            SetFootsteps(Game.Instance().LevelBehavior.FootstepAudio);
        }
        // Reached when the level has no behaviour or supplies no footstep audio.
        if (m_footstepClip == null)
        {
            SetFootsteps(m_defaultClip);
        }
    }

    void OnEnable()
    {
        m_eventManager.OnFootstep += OnFootstep;
    }

    void OnDisable()
    {
        m_eventManager.OnFootstep -= OnFootstep;
    }

    public void SetFootsteps(AudioEventRandom newClip)
    {
        if (m_footstepClip != null)
        {
            // Frees the previous copy before its replacement is made.
            DestroyImmediate(m_footstepClip.gameObject);
            m_footstepClip = null;
        }
        if (newClip != null)
        {
            GameObject newClipObject = Instantiate(newClip.gameObject) as GameObject;
            newClipObject.transform.parent = transform;
            m_footstepClip = newClipObject.GetComponent<AudioEventRandom>();
        }
    }

    void OnFootstep()
    {
        m_footstepClip.Play(null);
    }
}
