using UnityEngine;

//Show the game tutorial screen only if first experience is set to true.
public class Trigger_ShowScreen : Trigger_Base {

    public bool FirstExperience = true;
    public string ScreenPrefab = "UITutorial";

    public override void PlayerEnter()
    {

        // The FirstExperience field is not read. The GameData flag alone decides.
        if (SingletonMonoBehaviour<GameData>.Instance.FirstPlayExperience)
        {
            GameObject tut = (GameObject)Resources.Load("UI/Screens/" + ScreenPrefab);
            if (tut != null)
            {
                GameObject go = (GameObject)Instantiate(tut);
            }
        }

        base.PlayerEnter();
    }
}
