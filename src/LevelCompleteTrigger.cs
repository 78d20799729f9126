/*
 * Runs the end-of-level sequence once a collider carrying a Controller_Runner enters this trigger.
 * The coroutine fades the screen, waits a second, then either activates a movie and waits for the
 * static OnMovieClipsDone event or finishes at once. Finishing reports LevelComplete, schedules
 * the message broadcast, marks the next level unlocked and starts a countdown that Update runs
 * down before granting the episode reward and returning to the level select screen.
 */
using UnityEngine;

public class LevelCompleteTrigger : MonoBehaviour
{
    private float CurrentLevelLoadTime;

    [ResourcePathString]
    public string LevelCompleteAnimation;

    public FullscreenMovie MovieWhenDone;

    /// <summary>
    /// Set on the first qualifying entry so further trigger entries don't restart the sequence.
    /// </summary>
    protected bool m_LevelCompleteStarted;

    public string NextLevelToLoad = string.Empty;
    public float TimeBeforeLevelLoad = 5f;
    public string LevelCompleteMessage = string.Empty;
    public float TimeBeforeLevelComplete = 1f;

    private void Update()
    {
        // The countdown stays at zero until DoLevelComplete_Finished sets it, and never runs when
        // NextLevelToLoad is empty.
        if (!string.IsNullOrEmpty(NextLevelToLoad) && CurrentLevelLoadTime > 0f)
        {
            UIManager UIManager = Game.Instance().InterfaceManager;
            CurrentLevelLoadTime -= Time.deltaTime;
            if (CurrentLevelLoadTime <= 0)
            {
                RewardEpisodeComplete();
                Game.Instance().ReturnToMenus(UIManager.m_screenList.m_levelSelectScreenPath);
            }
        }
    }

    public void RewardEpisodeComplete()
    {
        if (GameData.Instance.CurrentEpisode != null)
        {
            float unlockData = 0;
            GameData.Instance.PlayerData.GetScriptSaveValue(GameData.Instance.CurrentEpisode.UnlockPrefString, out unlockData);
            // A stored value of zero means a first completion: the episode itself becomes the
            // reward; repeats get a flat 300 cash and 300 experience.
            if (unlockData == 0f)
            {
                PlayerPrefs.SetInt(GameData.Instance.CurrentEpisode.UnlockPrefString + "firstUnlock", 1);
                GameData.Instance.PlayerData.SetScriptSaveValue(GameData.Instance.CurrentEpisode.UnlockPrefString, 1);
                GameData.Instance.RewardDesc = GameData.Instance.CurrentEpisode;
                GameData.Instance.Save();
            }
            else
            {
                GameData.Instance.RewardDesc = new EpisodeDesc();
                GameData.Instance.RewardDesc.Cash = 300;
                GameData.Instance.RewardDesc.Experience = 300;
                GameData.Instance.Save();
            }
            Debug.LogError("Reward Episode Complete");
            GameData.Instance.levelFinishUnlockTag = GameData.Instance.CurrentEpisode.UnlockPrefString;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        Controller_Runner runner = other.GetComponent<Controller_Runner>();
        if (runner != null)
        {
            if (!m_LevelCompleteStarted)
            {
                m_LevelCompleteStarted = true;
                DoLevelComplete_Start();
            }
        }
    }


    private void DoLevelComplete_Start()
    {
        StartCoroutine(LevelCompleteCorountine());
    }

    private System.Collections.IEnumerator LevelCompleteCorountine()
    {
        UIManager uiManager = Game.Instance().InterfaceManager;
        if (uiManager != null)
        {
            uiManager.FadeOutScreen();
            yield return new WaitForSeconds(1f);
        }

        if (MovieWhenDone != null)
        {
            // Static event, so the handler is removed again in DoLevelComplete_Finished to keep it
            // from firing on later movies.
            FullscreenMovie.OnMovieClipsDone += DoLevelComplete_Finished;
            MovieWhenDone.gameObject.SetActive(true);
        }
        else
        {
            DoLevelComplete_Finished();
        }
    }


    private void DoLevelComplete_Finished()
    {
        FullscreenMovie.OnMovieClipsDone -= DoLevelComplete_Finished;
        Game.Instance().LevelComplete();
        Invoke("ShowAlternativeLabel", this.TimeBeforeLevelComplete);
        // With the defaults, the message broadcasts 1 second after finishing and the menus return
        // after 5 seconds.
        CurrentLevelLoadTime = TimeBeforeLevelLoad;
        PlayerPrefs.SetInt(NextLevelToLoad + "IsUnlocked", 1);
    }

    private void ShowAlternativeLabel()
    {
        if (!string.IsNullOrEmpty(LevelCompleteMessage))
        {
            GlobalMessenger.Broadcast<string>("LevelCompleteMessage", LevelCompleteMessage);
        }
    }
}
