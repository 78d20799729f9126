/*
 * Drives a slider from 0 to 1 as the player moves along x toward the level-end trigger, measured
 * against the distance recorded at Start.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class UIPlayerProgress : MonoBehaviour {
	
	private Slider m_slider;
	public Slider Slider { get { m_slider = m_slider ?? GetComponent<Slider>(); return m_slider; } }
	
	private GameObject m_player;
	private GameObject m_levelEnd;
	
	/// <summary>
	/// Defaults to 1 so it is never zero when the player or the end trigger is missing.
	/// </summary>
	private float m_totalDistance = 1f;
	
	void Start () {
		Controller_Runner controller = GameObject.FindObjectOfType<Controller_Runner>();
		if ( controller != null ){
			m_player = controller.gameObject;
		}

		LevelCompleteTrigger endTrigger = GameObject.FindObjectOfType<LevelCompleteTrigger>();
		if ( endTrigger != null ){
			m_levelEnd = endTrigger.gameObject;
		}

		if ( m_player != null && m_levelEnd != null ){
			// Fixed at Start. For example, a player at x=10 and an end at x=110 give 100.
			m_totalDistance = m_levelEnd.transform.position.x - m_player.transform.position.x;
		}
		else{
			Debug.LogWarning ( "Could not find player and level complete for progress bar" );
		}
		
		Slider.value = 0f;
	}
	
	void Update(){
		// Skipped when the end lies at or behind the start, which also avoids dividing by zero.
		if ( m_player != null && m_levelEnd != null && m_totalDistance > 0f ){
			float cur = m_player.transform.position.x;
			float lastSeg = m_levelEnd.transform.position.x;
			
			// Fraction covered. With total 100, end 110 and the player at 60: (100 - 50) / 100 =
			// 0.5.
			Slider.value = (m_totalDistance - (lastSeg - cur))/m_totalDistance;
		}
	}
}
