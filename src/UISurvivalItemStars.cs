/*
 * Colours a row of level stars from owned, pending upgrade and maximum counts, and lets a click on
 * a star set how many upgrade levels are pending.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvivalItemStars : MonoBehaviour {
	public GameObject MessageReciever;
	public Image[] LevelStars = new Image[0];
	public bool NotOwned = false;
	public Color OnColor = Color.white;
	public Color OffColor = new Color32(54, 54, 54, 255);
	public Color UpgradeColor = new Color32(212, 173, 6, 255);
	public int Stars 	  	= 1;
	public int MaxStars 	= 4;
	public int UpgradePoints = 1;

	// Use this for initialization
	void Start () {
		Refresh();
	}
	
	public void Refresh() {
		for (int i = 0; i < LevelStars.Length; ++i) {
			if (i < MaxStars) {
				LevelStars[i].gameObject.SetActive(true);
				if (i < Stars) {
					if (NotOwned) {
						LevelStars[i].color = UpgradeColor;
					} else {
						LevelStars[i].color = OnColor;
					}
				} else if (i < (Stars + UpgradePoints)) {
					LevelStars[i].color = UpgradeColor;
				} else {
					LevelStars[i].color = OffColor;
				}
			} else {
				LevelStars[i].gameObject.SetActive(false);
			}
		}
	}

	public void OnClicked(int idx) {	
		if (idx >= Stars) {
			// Clicking star idx marks every star up to it; clicking an owned star clears the
			// pending upgrade.
			UpgradePoints = (idx + 1) - Stars;
		} else {
			UpgradePoints = 0;
		}
		Refresh();
		if (MessageReciever != null) {
			MessageReciever.SendMessage("OnStarClicked", SendMessageOptions.DontRequireReceiver);
		}
	}

}
