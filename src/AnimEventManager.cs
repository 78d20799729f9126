/*
 * Receives animation events by method name and turns them into C# events, audio playback, or a
 * delayed game start.
 */
using UnityEngine;

public class AnimEventManager : MonoBehaviour 
{
    public event System.Action OnFootstep = null;
    public event System.Action ActionEnded = null;

    void Awake()
    {
       
    }

    public void FrontEndCameraComplete()
    {
        if (SingletonMonoBehaviour<GameData>.Instance.FirstPlayExperience)
        {
            // On first play only, the game's StartGame method is invoked by name 0.1 seconds later
            // through Invoke.
            Game.Instance().Invoke("StartGame", 0.1f);
        }
    } 
     
    public virtual void PlayFootstep()
    {
        if (OnFootstep != null)
        {
            OnFootstep();
        }
    }

    public virtual void PlayAudioEvent(GameObject audioEvent)
    {
        if (audioEvent == null)
        {
            Debug.LogError("Audio event is missing from " + name);
            return;
        }

        // Only objects carrying AudioEventRandom are played, at this transform; others are ignored
        // without logging.
        AudioEventRandom randomEvent = audioEvent.GetComponent<AudioEventRandom>();

        if (randomEvent != null)
        {
            randomEvent.Play(transform);
        }
    }

    /// <summary>
    /// Empty virtual so that subclasses can handle named groups.
    /// </summary>
    public virtual void PlayGroupName(string groupName)
    {
    }

    public void EndAction()
    {
        if (ActionEnded != null)
        {
            ActionEnded();
        }  
    }
}
