/*
 * Opens the season reached by the last finished episode when this menu is enabled. It reads two
 * tags from GameData. A fresh unlock tag triggers the jump after two seconds, and a leftover
 * after-rewards tag triggers it almost at once. In each case the chosen season button gets a new
 * listener that points the scene's UISeason at season 1 or 2 and starts it. A coroutine then
 * clicks that button in code, swaps the season selector for the episode placeholder, and clears
 * the tags. Episodes 1 to 3 map to season 1 and episodes 4 to 8 to season 2. Any other tag does
 * nothing and clears nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class UISeasonEnter : MonoBehaviour
{
	/// <summary>
	/// Holds the unlock tag read on enable; LateRewards and LateJump reset it to empty.
	/// </summary>
	public string lastUnlockLevel;
    public GameObject btn_season1;
    public GameObject btn_season2;
    public GameObject UIEpisodePlaceHolder;
    public GameObject UISelectSeason;

    /// <summary>
    /// Holds "season1" or "season2". The delayed coroutines read it to choose which button to
    /// click.
    /// </summary>
    public string season;
    private int reloadCount = 0;

	// Use this for initialization
	void Start () {        
	}
	
	// Update is called once per frame
	void Update () {
		
	}


    void OnEnable()
    {
        lastUnlockLevel = SingletonMonoBehaviour<GameData>.Instance.levelFinishUnlockTag; //Last level name finished
        // Entering this branch copies the tag into levelAfterRewards. That keeps the branch below
        // from running this time, and leaves the tag there for the next enable.
        if (lastUnlockLevel != string.Empty)
        {
            Debug.Log("Nazev odemceneho levelu: " + SingletonMonoBehaviour<GameData>.Instance.levelFinishUnlockTag);
            lastUnlockLevel = SingletonMonoBehaviour<GameData>.Instance.levelFinishUnlockTag;
            SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards = lastUnlockLevel;
                        

            if (lastUnlockLevel == "Episode1Complete")
            {
                // Here season is set after the coroutine starts. LateRewards reads it only after
                // its delay, so it sees the value assigned below.
                JumpIntoSeasonAutomatic(btn_season1);
                season = "season1";
            }
            else if (lastUnlockLevel == "Episode2Complete")
            {
                JumpIntoSeasonAutomatic(btn_season1);
                season = "season1";
            }
            else if (lastUnlockLevel == "Episode3Complete")
            {
                JumpIntoSeasonAutomatic(btn_season1);
                season = "season1";
            }
            else if (lastUnlockLevel == "Episode4Complete")
            {
                JumpIntoSeasonAutomatic(btn_season2);
                season = "season2";
            }
            else if (lastUnlockLevel == "Episode5Complete")
            {
                JumpIntoSeasonAutomatic(btn_season2);
                season = "season2";
            }
            else if (lastUnlockLevel == "Episode6Complete")
            {
                JumpIntoSeasonAutomatic(btn_season2);
                season = "season2";
            }
            else if (lastUnlockLevel == "Episode7Complete")
            {
                JumpIntoSeasonAutomatic(btn_season2);
                season = "season2";
            }
            else if (lastUnlockLevel == "Episode8Complete")
            {
                JumpIntoSeasonAutomatic(btn_season2);
                season = "season2";
            }
        }


        // This path runs on a later enable, after LateRewards has cleared the unlock tag but left
        // levelAfterRewards set. The season is then reopened with almost no delay.
        if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards != string.Empty && lastUnlockLevel == string.Empty)
        {
            if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode1Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season1);
                season = "season1";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode2Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season1);
                season = "season1";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode3Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season1);
                season = "season1";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode4Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season2);
                season = "season2";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode5Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season2);
                season = "season2";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode6Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season2);
                season = "season2";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode7Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season2);
                season = "season2";
            }
            else if (SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards == "Episode8Complete")
            {
                JumpIntoSeasonAfterRewards(btn_season2);
                season = "season2";
            }
        }
    }



    /// <summary>
    /// Wires the season button and schedules a click two seconds later, through LateRewards.
    /// </summary>
    void JumpIntoSeasonAutomatic(GameObject seasonGO)
    {
        Debug.Log("Select season - and show reward");
        // Clearing the listeners first keeps repeated enables from stacking handlers, so one click
        // starts the season once.
        seasonGO.GetComponent<Button>().onClick.RemoveAllListeners();
        seasonGO.GetComponent<Button>().onClick.AddListener(() =>
        {
            // The lookup runs at click time. The UISeason in the scene then gets its season number
            // before ManualStart runs.
            UISeason ourSeasonScript = (UISeason)FindObjectOfType(typeof(UISeason));
            if (seasonGO == btn_season1)
            {
                ourSeasonScript.whichSeason = 1;
                ourSeasonScript.ManualStart();
            }
            else if (seasonGO == btn_season2)
            {
                ourSeasonScript.whichSeason = 2;
                ourSeasonScript.ManualStart();
            }            
        });
        StartCoroutine(LateRewards());
    }



    /// <summary>
    /// Invoking onClick runs the listener added above, as if the player had clicked the season
    /// button.
    /// </summary>
    private IEnumerator LateRewards()
    {
        yield return new WaitForSeconds(2);
        if(season == "season2")
        {
            ((Button)btn_season2.GetComponent<Button>()).onClick.Invoke();
        }
        else if(season == "season1")
        {
            ((Button)btn_season1.GetComponent<Button>()).onClick.Invoke();
        }
        UIEpisodePlaceHolder.SetActive(true);
        UISelectSeason.SetActive(false);
        lastUnlockLevel = string.Empty;
        // Only the unlock tag is cleared here. levelAfterRewards stays set, so the next enable
        // takes the after-rewards path.
        SingletonMonoBehaviour<GameData>.Instance.levelFinishUnlockTag = string.Empty;
    }



    /// <summary>
    /// Same wiring as JumpIntoSeasonAutomatic, but the click runs through LateJump after 0.05
    /// seconds.
    /// </summary>
    void JumpIntoSeasonAfterRewards(GameObject seasonGO)
    {
        Debug.Log("Select season - and show reward");
        seasonGO.GetComponent<Button>().onClick.RemoveAllListeners();
        seasonGO.GetComponent<Button>().onClick.AddListener(() =>
        {
            UISeason ourSeasonScript = (UISeason)FindObjectOfType(typeof(UISeason));
            if (seasonGO == btn_season1)
            {
                ourSeasonScript.whichSeason = 1;
                ourSeasonScript.ManualStart();
            }
            else if (seasonGO == btn_season2)
            {
                ourSeasonScript.whichSeason = 2;
                ourSeasonScript.ManualStart();
            }            
        });
        StartCoroutine(LateJump());
    }



    private IEnumerator LateJump()
    {
        // This short delay still lets the caller assign season before it is read.
        yield return new WaitForSeconds(0.05f);
        if (season == "season2")
        {
            ((Button)btn_season2.GetComponent<Button>()).onClick.Invoke();
        }
        else if (season == "season1")
        {
            ((Button)btn_season1.GetComponent<Button>()).onClick.Invoke();
        }
        UIEpisodePlaceHolder.SetActive(true);
        UISelectSeason.SetActive(false);
        lastUnlockLevel = string.Empty;
        SingletonMonoBehaviour<GameData>.Instance.levelFinishUnlockTag = string.Empty;
        // Both tags are cleared here, so a later enable does not jump again unless a new unlock
        // tag is set.
        SingletonMonoBehaviour<GameData>.Instance.levelAfterRewards = string.Empty;
    }

}
