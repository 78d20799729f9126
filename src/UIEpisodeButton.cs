/*
 * An episode button that stores its episode number and text, and on click asks its season to
 * select that episode.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEpisodeButton : MonoBehaviour {
	
	public UISeason 	Season;
	public int			EpisodeNumber;
	public Text			ButtonText;
	public Image 		ButtonImage;
	public Text			ButtonDesc;

	public UIEpisodeButton() {
	}
	
	public void SetEpisodeNumber(int id) {
		EpisodeNumber = id;
	}

	public void SetText(string txt, string desc) {
		if (ButtonText != null) {
			ButtonText.text = txt;
		}
		if (ButtonDesc != null) {
			ButtonDesc.text = desc;
		}
	}
	
	/// <summary>
	/// Nothing happens when no season is assigned.
	/// </summary>
	public void OnClick() {
		if (Season != null) {
			Season.SelectEpisode(EpisodeNumber);
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
