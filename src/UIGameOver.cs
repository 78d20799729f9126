/*
 * Fills the end-of-run results screen. Start shows the objects that belong to the current mode. In
 * survival it writes distance, XP and cash lines, stores the longest distance and pushes stats. In
 * episode mode it shows a pass or fail title and blanks the cash lines. While active, Update fades
 * the master volume down, and OnDisable restores it. The button handlers route back to menus,
 * stats, a reset or the nag-screen check depending on mode and play count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class UIGameOver : MonoBehaviour
{
	public const float m_distanceMultiplier = 1.0f;
	public GameObject[] SurvivalOnly = new GameObject[0];
	public GameObject[] EpisodeOnly = new GameObject[0];
	public float DistanceTraveled { get { return Game.Instance().DistanceTraveled; } }
	public bool FailedMission { get { return Game.Instance().Player.IsDead; } }
	public Text m_Title;
	public Text m_XP;
	public Text m_Subtitle;
	public Text m_ChaosCash;
	public Text m_ZombieHunterLabel;
	public Text m_ZombieHunterCash;
	public Text m_DistanceCash;
	public Text m_Total;
	public Button m_retryButton;
	public Text m_nextText;
	public Text m_EpisodeTitle;
	public Text m_EpisodeSubtitle;

	/// <summary>
	/// True when any of the listed text fields is unassigned. In that case Start returns before
	/// changing anything.
	/// </summary>
	public bool IsInValid
	{ get { return m_Title == null || m_Subtitle == null || m_ChaosCash == null || m_ZombieHunterCash == null || m_DistanceCash == null || m_Total == null ||
				   m_XP == null; } }
	/// <summary>
	/// Underscores become spaces and letters are uppercased, so "Survival_Level" becomes "SURVIVAL
	/// LEVEL".
	/// </summary>
	public string SceneName { get { return SceneManager.GetActiveScene().name.Replace("_", " ").ToUpper(); } }
	public int EpicCash
	{
		// Always zero.
		get { return 0; }
	}

	void Start()
	{
		if ( IsInValid ) return;

		foreach(GameObject obj in SurvivalOnly)
		{
			obj.SetActive(Game.Instance().SurvivalMode);
		}

		foreach(GameObject obj in EpisodeOnly)
		{
			obj.SetActive(!Game.Instance().SurvivalMode);
		}

		if (UIPlayerBar.Instance != null)
		{
			UIPlayerBar.Instance.Hide();
		}

		if (!Game.Instance().SurvivalMode)
		{
			// A dead player counts as a failed mission.
			m_EpisodeTitle.text = FailedMission ? "FAILED!" : "COMPLETED!";
			m_XP.text = string.Empty;
			m_ChaosCash.text = string.Empty;
			m_ZombieHunterLabel.text = string.Empty;
			m_ZombieHunterCash.text = string.Empty;
			m_DistanceCash.text = string.Empty;
			m_Total.text = string.Empty;

			m_nextText.text = "HOME";
		}
		else
		{
			if (m_retryButton != null)
			{
				m_retryButton.gameObject.SetActive(false);
			}

			// One decimal place, so 57.26 m shows as "57.3m".
			m_Title.text = string.Format("{0:F1}m", DistanceTraveled * m_distanceMultiplier);
			m_XP.text = Game.Instance().PlayerExperienceEarned.ToString() + " XP";
			m_ChaosCash.text = "$" + Game.Instance().ChaosCash.ToString();
			m_ZombieHunterCash.text = "$" + Game.Instance().ZombieCash.ToString();

			if (Game.Instance().DistanceCashMulitple > 0.0f)
			{
				// The displayed factor is the stored multiple plus one. A multiple of 1.0 gives 2,
				// which equals its ceiling and prints "2X". A multiple of 0.5 gives 1.5 and prints
				// "1.5X".
				float multiplier = Game.Instance().DistanceCashMulitple + 1.0f;
				int roundedMultiplier = Mathf.CeilToInt(multiplier);
				if (roundedMultiplier == multiplier)
				{
					m_DistanceCash.text = roundedMultiplier.ToString()+"X $" + Game.Instance().DistanceCash.ToString();
				}
				else
				{
					m_DistanceCash.text = multiplier.ToString("N1")+"X $" + Game.Instance().DistanceCash.ToString();
				}
			}
			else
			{
				m_DistanceCash.text = "$" + Game.Instance().DistanceCash.ToString();
			}

			m_Total.text = "$" + (Game.Instance().ChaosCash + Game.Instance().ZombieCash + Game.Instance().DistanceCash).ToString();
			// Keeps the larger of this run and the stored record, truncated to whole metres.
			int longestDistance = (int)Mathf.Max(DistanceTraveled, GameData.Instance.LongestDistance);
			GameData.Instance.LongestDistance = longestDistance;
			Game.Instance().PushStats();

			// update Survival stats
			if(GameData.Instance != null)
			{
				GameData.Instance.PlayerData.SetSurvivalBestDistance(DistanceTraveled, longestDistance);
			}
		}
	}

	void Update()
	{
		// Lowers the volume by 0.5 per second of scaled time, with a floor of 0.3, so from full
		// volume it bottoms out after 1.4 s.
		AudioListener.volume = Mathf.Clamp(AudioListener.volume - Time.deltaTime/2.0f, 0.3f, 1.0f);
	}

	void OnDisable()
	{
		AudioListener.volume = 1.0f;
	}

	// UI EVENT
	public void HandleNextButton()
	{
		Game.Instance().Player.ShaveOffExtraAmmo();
		// go back to game type
		if (Game.Instance().SurvivalMode)
		{
			// first playtime, go to GameModeMenu
			if (GameData.Instance.PlayerData.Plays <= 1)
			{
				UIManager uiManager = Game.Instance().InterfaceManager;
				CheckPointManager.Instance.LevelCompleted();
				// if playtime is more than 0, let a player save
				Game.Instance().Player.SaveInventory();
				Game.Instance().ReturnToMenus(uiManager.m_screenList.m_gameModeScreenPath);
			}
			else
			{
				MissionDesc currentMission = GameData.Instance.FindCurrentMission();
				if (currentMission != null)
				{
					UIManager uiManager = Game.Instance().InterfaceManager;
					UIScreen_Nag.NagScreenCheck(uiManager.m_screenList.m_missionScreenPath, false);
				}
				else
				{
					UIScreen_Nag.NagScreenCheck(String.Empty, false);
				}
			}
		}
		else
		{
			//go to main!
			Game.Instance().ReturnToMenus(String.Empty);
		}
	}

	public void HandleMainMenuButton()
	{
		Game.Instance().ReturnToMainMenu();
	}

	public void HandleStats()
	{
		UIManager uiManager = Game.Instance().InterfaceManager;
		uiManager.TransitionScreen(uiManager.m_screenList.m_statsScreenPath);
	}

	public void HandleRetryButton()
	{
		Game.Instance().Reset();
	}

	public void HandleAdButton()
	{
		Debug.Log("Show Ad!");
	}
}
