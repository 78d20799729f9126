/*
 * Boost bound to a WeaponRangedPerkDesc. BeginBoost caches the descriptor and subscribes to the
 * player's weapon-start event. EndBoost removes that subscription only if a descriptor was cached,
 * because nothing was subscribed otherwise.
 */
using UnityEngine;

[System.Serializable]
public class WeaponRangedPerk : Boost 
{
	WeaponRangedPerkDesc desc;


	public override void BeginBoost ()
	{
		desc = this.Desc as WeaponRangedPerkDesc;
		
		if(desc == null)
			return;

		Game.Instance().OnPlayerWeaponStartEvent += WeaponBoost_OnPlayerWeaponStartEvent;
	}

	public override void EndBoost ()
	{
		if(desc == null)
			return;

		Game.Instance().OnPlayerWeaponStartEvent -= WeaponBoost_OnPlayerWeaponStartEvent;		
	}

	void WeaponBoost_OnPlayerWeaponStartEvent (WeaponBehaviour obj)
	{
	}

	void WeaponRangedBoost_OnPlayerDamageEvent(ref int damage, DamageType damageType)
	{
	}
}
