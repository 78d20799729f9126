using UnityEngine;
using Rust.UI;

/// <summary>
/// The HUD's pause button and the pause menu: the menu shows when the game pauses while
/// Game.ShowPauseMenu is set, and hides when it resumes.
/// </summary>
public class UIPanel_PauseMenu : UIPanel {

	[SerializeField]protected GameObject m_menuPanel;

	protected override void Awake (){
		base.Awake();
		if( SingletonMonoBehaviour<GameEventManager>.Instance != null ){
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
		}
	}

	protected override void OnDestroy (){
		base.OnDestroy();
		if( SingletonMonoBehaviour<GameEventManager>.Instance != null ){
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
		}
	}

	void HandleEvents ( GameEvent gameEvent ){
		switch ( gameEvent.EventType ){
			case GameEventType.GamePaused:
				m_menuPanel.SetActive( Game.Instance().ShowPauseMenu );
				break;
			case GameEventType.GameResumed:
				m_menuPanel.SetActive( false );
				break;
		}
	}

	public void OnPauseButtonPress(){
		Game.Instance().PauseGame();
	}

	public void OnResumeButtonPress(){
		Game.Instance().ResumeGame();
	}

	public void OnQuitButtonPress(){
		Game.Instance().QuitGame();
	}
}
