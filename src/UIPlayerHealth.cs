/*
 * Keeps an animated meter in step with the player's hit points. Start sets the initial fill, and
 * HealthChanged events then pass the new current and maximum values to the meter.
 */
using UnityEngine;

[RequireComponent (typeof (Rust.UI.UIAnimatedMeter))]
public class UIPlayerHealth : MonoBehaviour {

	private Rust.UI.UIAnimatedMeter m_meter;
	public Rust.UI.UIAnimatedMeter Meter { get { m_meter = m_meter ?? GetComponent<Rust.UI.UIAnimatedMeter>(); return m_meter; } }

	void Start () {
		IActor playerActor = Game.Instance().Player;

		if ( playerActor != null ){
			SetMeterFill ( playerActor.HitPoints, playerActor.MaxHitPoints );
		}

	}
	
	void OnEnable(){
		//make sure we're not already on the delegate
		Game.Instance().Player.HealthChanged -= new System.EventHandler<HealthChangedEventArgs>(HandleHealthChanged);
		Game.Instance().Player.HealthChanged += new System.EventHandler<HealthChangedEventArgs>(HandleHealthChanged);
	}
	
	void OnDisable(){
		Game.Instance().Player.HealthChanged -= new System.EventHandler<HealthChangedEventArgs>(HandleHealthChanged);
	}

	void HandleHealthChanged( object sender, HealthChangedEventArgs args ){
		SetMeterFill( args.CurrentHitPoints, args.MaxHitPoints );
	}

	/// <summary>
	/// The meter receives raw current and max values and computes its own fill.
	/// </summary>
	void SetMeterFill ( float current, float max ){
		if ( Meter != null ){
			Meter.SetFillPercentage( current, max );
		}
	}
}
