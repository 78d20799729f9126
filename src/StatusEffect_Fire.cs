/*
 * Burns the actor on the same object: on start it broadcasts OnEvent_CatchFire and takes up to 3
 * hit points without a reaction, never going below 1. Update then removes one hit point each
 * second while the owner lives. The tick that finds exactly 1 left delivers the kill through
 * TakeDamage with a full fire DamageInfo and a game event, and SetSource supplies the attacker and
 * weapon it reports.
 */
using UnityEngine;

public class StatusEffect_Fire : MonoBehaviour
{
	private IActor m_owner ;
	
	private float m_DOTTime = 1.0f ;
	private float m_countdown = 0.0f ;
	
	private IActor m_source ;
	private EWeaponType m_sourceWeapon ;
	private WeaponDesc m_sourceWeaponDesc;
	
	void Awake()
	{
		m_owner = GetComponent(typeof(IActor)) as IActor;
	}
	
	void Start ()
	{		
		m_countdown = 0.0f ;
		
		BroadcastMessage ( "OnEvent_CatchFire", SendMessageOptions.DontRequireReceiver ) ;

		// HP 5 drops to 2 and HP 2 drops to 1, so the opening burn alone never kills.
		if ( m_owner.HitPoints > 3 )
			m_owner.TakeDamageNoReaction ( 3 ) ;
        else if ( m_owner.HitPoints > 0 )
            m_owner.TakeDamageNoReaction ( m_owner.HitPoints - 1 ) ;
	}
	
	public void SetSource( IActor source, EWeaponType weaponType, WeaponDesc weaponDesc = null )
	{
		m_source = source ;
		m_sourceWeapon = weaponType ;
		m_sourceWeaponDesc = weaponDesc;
	}
	
	void OnDisable()
	{
		Destroy ( this ) ;
	}
	
	void Update ()
	{
		if ( m_owner != null && m_owner.HitPoints > 0 )
		{
			m_countdown -= Time.deltaTime ;
			
			if ( m_countdown <= 0.0f )
			{
				// Adding rather than resetting keeps ticks one second apart despite frame
				// overshoot.
				m_countdown += m_DOTTime ;
				
				if ( m_owner.HitPoints == 1 )
				{
					DamageInfo info = new DamageInfo () ;
					
					info.AttackerType  = DamageTarget.Other ;
					
					if( m_source != null && m_source.IsPlayer )
						info.Attacker = Game.Instance().Player ;					
					
					info.VictimType    = DamageTarget.Zombie ;
					info.Victim        = ( m_owner.GameObject as GameObject ) ;
					info.VictimKilled  = true ;
					info.WeaponType    = m_sourceWeapon ;
					info.WeaponDesc    = m_sourceWeaponDesc;
					info.DamageType    = EEnemyDamageType.Fire;
					info.Dismembered   = false; 
					info.DamageAmount  = 1;
					
					m_owner.TakeDamage ( ref info ) ;
					
					SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent ( GameEventType.DamageEvent, info ) ;
				}
				else
					m_owner.TakeDamageNoReaction ( 1 ) ;
			}
		}
	}
}
