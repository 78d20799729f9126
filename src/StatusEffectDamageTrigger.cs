/*
 * On contact, calls OnCatchEffect on a destructible whose contagious effect matches, then applies
 * the effect to any IActor.
 */
using UnityEngine;

public class StatusEffectDamageTrigger : DamageTrigger
{
	public EStatusEffect m_statusEffect;

	public override void CollideWithObject( GameObject Object ) 
	{
		Destructible_StatusEffect destructible = Object.GetComponent<Destructible_StatusEffect>();
		if(destructible != null 
		   && destructible.m_statusEffect == m_statusEffect
		   && destructible.m_contagious)
			destructible.OnCatchEffect(Object);

		// Checked independently, so one object can get both.
		IActor actor = Object.GetComponent( typeof( IActor ) ) as IActor;
		if( actor != null )
		{
			actor.TakeStatusEffect(m_statusEffect);
		}
	}
} 
