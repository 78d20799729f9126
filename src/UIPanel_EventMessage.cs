/*
 * Shows short pop-up messages for game events broadcast by GameEventManager. HandleEvents maps
 * each event type to a headline and an optional second line, then calls ShowBasicMessage.
 * ShowBasicMessage stores the texts, restarts a countdown and unhides the panel. Update counts
 * down in unscaled time, hides the panel at zero, and swaps the label to the second line once.
 * Hide, Unhide and OnTransitionComplete work with the UIPanel state machine: a message that
 * arrives while the panel is fading out is shown again once the fade finishes, and otherwise the
 * panel object is switched off.
 */
using UnityEngine;
using Rust.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UIPanel_EventMessage : UIPanel {
	
	[SerializeField]protected GameObject m_basicPanel;
	[SerializeField]protected UILabel m_basicLabel;
	
	/// <summary>
	/// Seconds a message stays up before Update calls Hide; every event in HandleEvents passes this
	/// value.
	/// </summary>
	[SerializeField]protected float m_basicTime = 3f;
	
	// timers
	protected bool m_basicMessage = false;
	protected bool m_alternatingText = false;
	
	protected float m_timer = 0f;
	protected float m_alternateTimer = 0;
	
	protected string m_textOne;
	protected string m_textTwo;
	/// <summary>
	/// True while the label shows m_textOne, so the pending swap goes to m_textTwo.
	/// </summary>
	protected bool m_firstText = true;
	
	// Mono

	protected override void Awake (){
		base.Awake();
		if( SingletonMonoBehaviour<GameEventManager>.Instance != null ){
			//make sure to subscribe to everything
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
		}
	}

	protected override void OnDestroy (){
		base.OnDestroy();
		if( SingletonMonoBehaviour<GameEventManager>.Instance != null ){
			// Unsubscribes so the singleton no longer calls into a destroyed panel.
			SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
		}
	}
	
	protected override void Update () {
		base.Update();
		// update timers
		if ( m_timer > 0 ){
			// Unscaled time keeps messages counting down while Time.timeScale is zero.
			m_timer = m_timer - Time.unscaledDeltaTime;
			if ( m_timer <= 0 ){
				Hide( );
			}
		}
		
		// alternating text
		if ( m_alternatingText ){
			m_alternateTimer = m_alternateTimer - Time.unscaledDeltaTime;
			
			// The swap happens only once per message because m_alternatingText is cleared here.
			// With the default 3-second duration, the first line shows from 0s, the second line
			// from 2s, and Hide runs at 3s.
			if ( m_alternateTimer <= 0 ){
				// switch text based on which one is coming up
				string temp = m_firstText ? m_textTwo : m_textOne;
				if ( m_basicLabel != null ){
					m_basicLabel.Text = temp;
				}
				m_firstText = !m_firstText;
				m_alternatingText = false;
			}
		}
	}

	public override void Hide (bool immediate = false){
		// Hide is ignored unless the panel is fully Active, so a timer that expires during a
		// transition does not interrupt it.
		if( m_currentState == State.Active ){
			base.Hide (immediate);
			m_basicMessage = false;
			m_alternatingText = false;
			m_firstText = true;
		}
	}

	public override void Unhide(){
		// Refused during any transition; OnTransitionComplete retries it after a fade-out.
		if( m_basicMessage && m_currentState == State.Inactive ){
			base.Unhide();
		}
	}

	protected override void OnTransitionComplete(){
		bool wasOut = m_currentState == State.TransitioningOut;
		// Cleanup runs only when no new message arrived during the fade-out. Otherwise the panel
		// object stays active for the message that is waiting.
		if ( wasOut && !m_basicMessage ){
			Cleanup();
		}
		base.OnTransitionComplete();
		// A message that came in while fading out could not unhide then. This retries it after the
		// base transition, and it succeeds only if the state is now Inactive.
		if ( wasOut && m_basicMessage ){
			Unhide();
		}
	}

	/// <summary>
	/// Event types not listed fall through to default and show nothing.
	/// </summary>
	void HandleEvents ( GameEvent gameEvent ){
		switch ( gameEvent.EventType ){
			case GameEventType.KillStreak:
			{
				string text1 = "Kill Streak!";
				string text2 = "10 infected kills without getting hurt.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.KillFrenzy:
			{
				string text1 = "Kill Frenzy!";
				string text2 = "5 infected kills in 3 seconds.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.SharpShooter:
			{
				string text1 = "Sharp Shooter!";
				string text2 = "5 headshots in a row.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.BeatDown:
			{
				string text1 = "Beat Down!";
				string text2 = "4 melee kills in a row.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.DoubleKill:
			{
				string text1 = "Double Down!";
				string text2 = "2 kills with one shot.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.TripleKill:
			{
				string text1 = "3 Piece!";
				string text2 = "3 kills with one shot.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.QuadKill:
			{
				string text1 = "Quad Kill!";
				string text2 = "4 kills with one shot.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.PentaKill:
			{
				string text1 = "Miracle Shot!";
				string text2 = "5 kills with one shot.";
				ShowBasicMessage( text1, text2, m_basicTime );
				break;
			}
			case GameEventType.PlayerSavedCivilian:
			{
				string text1 = "Civilian Saved!";
				ShowBasicMessage( text1, null, m_basicTime );
				break;
			}
			case GameEventType.ShowMessage:
			{
				// MessageEvent carries both lines; if Text2 is empty, no swap occurs.
				MessageEvent e = gameEvent.Data as MessageEvent;
				ShowBasicMessage( e.Text1, e.Text2, m_basicTime );
				break;
			}
			case GameEventType.UsedHealthPack:
			{
				string text1 = "Health Pack!";
				ShowBasicMessage( text1, null, m_basicTime );
				break;
			}
			case GameEventType.UsedChainsaw:{
				string text1 = "Chainsaw!";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.UsedAdrenaline:{
				string text1 = "Adrenaline!";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.UsedAirSupport:{
				string text1 = "Air Support!";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.UsedGroundSupport:{
				string text1 = "Ground Support!";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.ReachedLandmark:{
				// Landmark events carry the landmark GameObject in Data, and its name is appended
				// to the text.
				string text1 = "Reached the " + (gameEvent.Data as GameObject).name;
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.SurvivedLandmark:{
				string text1 = "Survived the " + (gameEvent.Data as GameObject).name;
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.InfectedBlood:{
				string text1 = "Infected Blood applied";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.InfectedBloodWarning:{
				string text1 = "Last 3s of Infected Blood";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.InfectedBloodEND:{
				string text1 = "Infected Blood depleted";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.SurvivorRage:{
				string text1 = "Survivor Rage started";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.SurvivorRageEND:{
				string text1 = "Survivor Rage ended";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.SurvivorRageWarning:{
				string text1 = "Last 3s of Survivor Rage";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.Shockwave:{
				string text1 = "Shockwave!";
				ShowBasicMessage(text1, null, m_basicTime);
				break;
			}
			case GameEventType.SniperSupport:{
				string text1 = "Sniper support called";
				ShowBasicMessage (text1, null, m_basicTime);
				break;
			}
			case GameEventType.SniperSupportEND:{
				string text1 = "Sniper support ended";
				ShowBasicMessage (text1, null, m_basicTime);
				break;
			}
			default:
				break;
		}
	}

	protected void ShowBasicMessage( string text1, string text2, float duration ){
		// Without a panel the message is dropped entirely, and no state changes.
		if ( m_basicPanel != null ){
			m_textOne = text1;
			m_textTwo = text2;
			// Clearing the swap first means a single-line message cancels a swap still pending
			// from the previous message.
			m_alternatingText = false;
			if ( !string.IsNullOrEmpty( m_textTwo ) ){
				m_alternateTimer = 2f;
				m_alternatingText = true;
			}
			if ( m_basicLabel != null ){
				m_basicLabel.Text = m_textOne;
			}

			// Restarting the timer means back-to-back events extend how long the panel stays
			// visible.
			m_timer = duration;
			m_basicMessage = true;

			// panel
			ActivatePanels();
			Unhide ();
		}
	}
	
	protected void ActivatePanels(){
		if ( m_basicPanel != null ){
			if ( m_basicMessage ){
				m_basicPanel.SetActive( true );
			}
			else{
				m_basicPanel.SetActive( false );
			}
		}
		// Resetting here keeps the swap direction correct for the next message.
		m_firstText = true;
	}
	
	protected void Cleanup(){
		if ( m_basicPanel != null ){
			m_basicPanel.SetActive( false );
		}
	}
}


/// <summary>
/// Data for a two-line message event
/// </summary>
public class MessageEvent {

	/// <summary>
	/// Headline shown first.
	/// </summary>
	public string Text1{
		get;
		set;
	}

	/// <summary>
	/// Optional second line, swapped in after 2 seconds when non-empty.
	/// </summary>
	public string Text2{
		get;
		set;
	}
}
