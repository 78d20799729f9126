/*
 * A button that stores a fixed true or false value under a PlayerPrefs key as 1 or 0. It turns
 * itself off while the stored value already equals that value.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITogglePlayerPref : MonoBehaviour {
	public Button Button;
	public bool ValueToSet = false;
	public string PlayerPrefName = string.Empty;
	private bool val = false;

	public GameObject MessageReciever = null;
	public string Message = "Click";


	// Use this for initialization
	void Start () {
		Refresh ();
	}
	
	public void Refresh()
	{
		if (PlayerPrefName != string.Empty) {
			// A missing key reads as 1, so it counts as true.
			val = (PlayerPrefs.GetInt (PlayerPrefName, 1) != 0);
		}
		if (Button != null) {
			Button.interactable = (val == ValueToSet) ? false : true;
		}
	}

	public void OnClicked()
	{
		int intval = ValueToSet ? 1 : 0;
		if (PlayerPrefName != string.Empty) {
			PlayerPrefs.SetInt (PlayerPrefName, intval);
			PlayerPrefs.Save ();
		}

		if (MessageReciever != null && PlayerPrefName != string.Empty) {
			MessageReciever.SendMessage (Message, PlayerPrefName, SendMessageOptions.DontRequireReceiver);
		}

		// Every component under the parent that has a Refresh method re-reads the key, so paired
		// buttons update their clickable state together.
		transform.parent.gameObject.BroadcastMessage ("Refresh");
	}
	
}
