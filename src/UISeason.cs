/*
 * Drives a season screen. ManualStart loads the season chosen by whichSeason, fills its labels,
 * restores the last selected episode from PlayerPrefs, grants any pending rewards and sets up the
 * player bar. The arrow buttons go through NextEpisode, which wraps the index and hands it to
 * SelectEpisode. SelectEpisode refreshes the episode panel and the play label and saves the index.
 * The Episode property reads and writes GameData's CurrentEpisode, so selecting an episode here
 * sets the shared current episode that OnNextPress and UpdateEpisodePanel read.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Rust;

public class UISeason : MonoBehaviour {
	
	[NonSerialized]public SeasonDesc Season;

	public EpisodeDesc Episode{
		get{
			return SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode;
		}
		set{
			SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode = value;
		}
	}
	
	
	public bool NeedsDownload( ){
		return true;
	}

	public bool NeedsPurchase( string iapName ){

		return false;
	}

	protected SeasonDesc m_seasonDesc;

	protected Text SeasonTitle;
	protected Text SeasonDesc;
	protected Button SeasonDLBuyButton;
	protected Text SeasonDLBuyText;
	public Text EpisodeSeason;
	public Text EpisodeNumber;
	public Text EpisodeTitle;
	public Text EpisodeDescription;
	public Text EpisodeComplete;
	public Image Concept;

	public Image[] Icons = new Image[6];

	public Text PlayText;
	
	protected GridLayoutGroup EpisodeGrid;
	protected GameObject EpisodeTemplate;
	protected GridLayoutGroup EpisodeBadgeGrid;
	protected List<UIEpisodeButton> EpisodeButtons = new List<UIEpisodeButton>();
	protected List<UIEpisodeBadgeButton> EpisodeBadgeButtons = new List<UIEpisodeBadgeButton>();

	/// <summary>
	/// -1 means nothing is selected yet, so the first SelectEpisode always refreshes.
	/// </summary>
	protected int CurrentEpisode = -1;
	
	/// <summary>
	/// 1 or 2 picks the season to load; any other value leaves Season as it was assigned from
	/// outside.
	/// </summary>
	public int whichSeason;

	public void ManualStart () {
		if( whichSeason == 1 ){
			ChooseSeason1();
		}else if( whichSeason == 2 ){
			ChooseSeason2();
		}

		if ( SeasonTitle != null ){
			SeasonTitle.text = Season.SeasonNameLoc;
		}
		if ( SeasonDesc != null ){
			SeasonDesc.text = Season.SeasonDescLoc;
		}

		if ( NeedsPurchase( Season.SeasonIAPName ) ){
			if ( SeasonDLBuyText != null ){
				SeasonDLBuyText.text = "BUY NOW!";
			}
		}
		else if ( NeedsDownload() ){
			if ( SeasonDLBuyText != null ){
				SeasonDLBuyText.text = "Download";
			}
		}
		else{
			SeasonDLBuyButton.gameObject.SetActive( false );
		}
		
		RefreshEpisodeList();
		
		// The key is the season name plus "Episode", so each season remembers its own selection.
		// The value is clamped in case the episode count has shrunk.
		int stored = Mathf.Clamp( PlayerPrefs.GetInt( Season.SeasonNameLoc + "Episode", 0 ), 0, Season.Episodes.Length - 1 );
		// SelectEpisode only refreshes when the index changes, so this reset forces a full refresh
		// even when the stored index matches.
		CurrentEpisode = -1;
		SelectEpisode( stored );
		
		// get post battle rewards if we're waiting for them
		if ( SingletonMonoBehaviour<GameData>.Instance.RewardDesc != null ){
			SingletonMonoBehaviour<GameData>.Instance.RewardDesc.AddRewardsList();
			SingletonMonoBehaviour<GameData>.Instance.Save();
			
			// Clearing after saving means the same rewards are not added again by a later
			// ManualStart.
			SingletonMonoBehaviour<GameData>.Instance.RewardDesc = null;
		}
		
		if ( UIPlayerBar.Instance != null ){
			UIPlayerBar.Instance.Show( UIPlayerBar.BarState.CurrencyOnly );
			
			UIManager interfaceManager = Game.Instance().InterfaceManager;
			if ( interfaceManager != null ){
				UIPlayerBar.Instance.BackButtonPath = interfaceManager.m_screenList.m_gameModeScreenPath;
			}
		}


	}
	public void ChooseSeason1(){
		Debug.Log("Player choose season 1");
		// With no saved value this loads the "Season1" description.
		int whichSeason = PlayerPrefs.GetInt("Season",1);
		Season = DescLoader.LoadDesc<SeasonDesc>("Season" + whichSeason.ToString());
	}
	public void ChooseSeason2(){
		Debug.Log("Player choose season 2");
		// With no saved value this loads the "Season2" description.
		int whichSeason = PlayerPrefs.GetInt("Season2",2);
		Season = DescLoader.LoadDesc<SeasonDesc>("Season" + whichSeason.ToString());
	}
	
	public void OnEnable( ){
		
	}
		
	protected void Update ( ){
		
	}
	
	public void RefreshEpisodeList (  ){
	}


	// Episode Panels
	
	private void NextEpisode (  int change ){
		
		// wrap around
		int episodeCount = Season.Episodes.Length;
		// Starts from the saved index, not CurrentEpisode.
		int nextEpisode = Mathf.Clamp( PlayerPrefs.GetInt( Season.SeasonNameLoc + "Episode", 0 ), 0, Season.Episodes.Length - 1 );
		nextEpisode += change;
		
		// The loops wrap any step size. With 5 episodes, 0 - 1 gives -1, which becomes 4, and 4 +
		// 1 gives 5, which becomes 0.
		while( nextEpisode >= episodeCount ){
			nextEpisode -= episodeCount;
		}
		
		while( nextEpisode < 0 ){
			nextEpisode += episodeCount;
		}
		
		PlayerPrefs.SetInt( Season.SeasonNameLoc + "Episode", nextEpisode );
		SelectEpisode( nextEpisode );
	}
	
	
	
	public void OnDownloadBuyClick (){
	}



	public void OnLeftClicked (){
		NextEpisode ( -1 );
	}
	
	
	
	public void OnRightClicked (){
		NextEpisode ( 1 );
	}
	
	public void OnNextPress (){
		float score;
		SingletonMonoBehaviour<GameData>.Instance.PlayerData.GetScriptSaveValue( "EPISODE_" + Episode.DescID, out score );
		
		// Because && binds tighter than ||, this reads: score non-zero, or the first episode of
		// season 1. That episode is always playable.
		if( score != 0.0d || CurrentEpisode == 0 && whichSeason == 1){
			Game.Instance().LoadLevel( Episode.levelName, string.Empty );
		}
		else if( whichSeason == 1){
			UIPlayerBar.Instance.YouNeedToBuyThisEpisodeInSeason1();
			Debug.Log("season1");
		}else if(whichSeason ==2){
			UIPlayerBar.Instance.YouNeedToBuyThisEpisodeInSeason2();
			 Debug.Log("season2");
		}
	}
	
	
	public void SelectEpisode( int iEpisode ){
		Debug.Log( "Select Episode " + iEpisode );
		if ( iEpisode < 0 ){
			iEpisode = 0;
		}
		if ( iEpisode >= Season.Episodes.Length ){
			iEpisode = Season.Episodes.Length - 1;
		}
		
		// Panel, label and PlayerPrefs are updated only when the index changes, but the player
		// bar's level name below is set on every call.
		if ( CurrentEpisode != iEpisode ){
			CurrentEpisode = iEpisode;
			
			UpdateEpisodePanel();
			
			float score;
			SingletonMonoBehaviour<GameData>.Instance.PlayerData.GetScriptSaveValue( "EPISODE_" + Episode.DescID, out score );
			
			if( score != 0.0d || CurrentEpisode == 0 && whichSeason == 1){
				PlayText.text = "PLAY";
				PlayText.color = Color.white;
			}
			else{
				PlayText.text = "UNLOCK";
				// Locked episodes show UNLOCK in a separate colour instead of white.
				PlayText.color = new Color( 220.0f / 255f, 179.0f / 255f, 4.0f / 255f );
			}
			
			PlayerPrefs.SetInt( Season.SeasonNameLoc + "Episode", iEpisode );
			PlayerPrefs.Save();
		}
		
		if ( UIPlayerBar.Instance != null ){
			UIPlayerBar.Instance.LevelName = Season.Episodes[ iEpisode ].levelName;
		}
		
	}
	
	
	public void UpdateEpisodePanel( ){
		EpisodeDesc episode = null;
		if ( CurrentEpisode < Season.Episodes.Length ){
			episode = Season.Episodes[ CurrentEpisode ];
			
			// Must run before the EpisodeComplete check, which reads the completion key through
			// GameData's CurrentEpisode.
			Episode = episode;
		}
		
		if ( episode != null ){
			if ( EpisodeNumber != null ){
				EpisodeNumber.text = "Episode " + ( CurrentEpisode + 1 );
				if(whichSeason == 1)
				EpisodeSeason.text = "Season 1";
				else if (whichSeason == 2)
				EpisodeSeason.text = "Season 2";
				
			}
			
			if ( EpisodeTitle != null ){
				EpisodeTitle.supportRichText = true;
				string titleText = episode.nameLoc;
				// Produces, for example, "Name<size=20> - Short text</size>" so the short
				// description renders smaller.
				titleText = titleText + "<size=20>";
				titleText = titleText + " - " + episode.shortDescLoc;
				titleText = titleText + "</size>";
				EpisodeTitle.text = titleText;
			}
			
			if ( EpisodeDescription != null ){
				EpisodeDescription.text = episode.longDescLoc;
			}

			if ( EpisodeComplete != null ){
				
				float score;
				bool store = SingletonMonoBehaviour<GameData>.Instance.PlayerData.GetScriptSaveValue( SingletonMonoBehaviour<GameData>.Instance.CurrentEpisode.UnlockPrefString, out score );
				
				// The tick shows only when the save lookup for the episode's unlock key returns
				// true.
				EpisodeComplete.enabled = store;
				
			}
			
			if ( Concept != null ){
				Concept.sprite = Resources.Load<Sprite>( episode.m_iconPath );
			}

			RefreshRewards();
		}
		else{
			if ( EpisodeTitle != null ){
				EpisodeTitle.text = string.Empty;
			}
			if ( EpisodeDescription != null ){
				EpisodeDescription.text = string.Empty;
			}
		}
		
		
		// nuke the stars
		foreach ( UIEpisodeBadgeButton button in EpisodeBadgeButtons ){
			// Any badge buttons are destroyed on every panel refresh.
			Destroy( button.gameObject );
		}
		EpisodeBadgeButtons.Clear();
	}

	public void RefreshRewards(){
		int iconCount = 0;

		// turn off all icons
		foreach( Image icon in Icons ){
			icon.gameObject.SetActive( false );
		}
		
		EpisodeDesc episode = null;
		if ( CurrentEpisode < Season.Episodes.Length ){
			episode = Season.Episodes[ CurrentEpisode ];
			
			Episode = episode;
		}
		
		if ( episode == null ){
			return;
		}

		// see what kind of rewards we have
		for ( int i = 0; i < 4; i++ ){
			string descPath = episode.GetRewardItem( i );
			
			// Each reward path is tried as a Resources asset first, then through DescLoader.
			ItemDesc desc = Resources.Load<ItemDesc>( descPath );
			if ( desc == null ){
				desc = DescLoader.LoadDesc<ItemDesc>( descPath );
			}
			
			if ( desc != null && iconCount < Icons.Length ){
				Icons[iconCount].gameObject.SetActive( true );
				Icons[iconCount].sprite = Resources.Load<Sprite>( desc.m_iconPath );
				iconCount++;
			}
		}
		
		// check for experience
		if ( episode.Experience > 0 && iconCount < 4 ){
			Icons[iconCount].gameObject.SetActive( true );
			Icons[iconCount].sprite = Resources.Load<Sprite>( episode.ExperienceIcon );
			iconCount++;
		}
		
		// check for cash
		if ( episode.Cash > 0 && iconCount < 4){
			Icons[iconCount].gameObject.SetActive( true );
			Icons[iconCount].sprite = Resources.Load<Sprite>( episode.CashIcon );
			iconCount++;
		}
	
	}
	

}
