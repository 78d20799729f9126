using UnityEngine;

/// <summary>
/// Component with no behaviour.
/// </summary>
public class UIEpisodeBadgeButton : MonoBehaviour {
	public UIEpisodeBadgeButton() {
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
