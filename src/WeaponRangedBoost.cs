/*
 * While active, this boost applies the descriptor's bonuses to each weapon the player starts and,
 * when Heal is positive, heals the player on headshot kills. BeginBoost caches the descriptor and
 * subscribes. EndBoost unsubscribes by the same Heal test.
 */
using UnityEngine;

[System.Serializable]
public class WeaponRangedBoost : Boost 
{
	WeaponRangedBoostDesc desc;

	public override void BeginBoost ()
	{
		desc = this.Desc as WeaponRangedBoostDesc;
		
		if(desc == null)
			return;

		Game.Instance().OnPlayerWeaponStartEvent += WeaponBoost_OnPlayerWeaponStartEvent;

		if(desc.Heal > 0)
			Game.Instance().OnPlayerKillEvent += WeaponRangedBoost_OnPlayerKillEvent;
	}

	public override void EndBoost ()
	{
		if(desc == null)
			return;

		Game.Instance().OnPlayerWeaponStartEvent -= WeaponBoost_OnPlayerWeaponStartEvent;
	
		
		if(desc.Heal > 0)
			Game.Instance().OnPlayerKillEvent -= WeaponRangedBoost_OnPlayerKillEvent;
	}

	void WeaponBoost_OnPlayerWeaponStartEvent (WeaponBehaviour obj)
	{
		// Every started weapon has Silenced overwritten, so a descriptor without a silencer sets
		// it to false.
		obj.Silenced = desc.Silencer;

		WeaponRangedBehaviour ranged = obj as WeaponRangedBehaviour;
		
		if(ranged != null)
		{	
			(ranged.RangedWeapon as WeaponRanged).AccuracyBonus += desc.AccuracyBonus;

			(ranged.RangedWeapon as WeaponRanged).StoppingPowerBonus += desc.StoppingPowerBonus;

			(ranged.RangedWeapon as WeaponRanged).PiercingBonus += desc.PiercingBonus;

			if(desc.Silencer)
			{
                ranged.Silenced = true;
				(ranged.RangedWeapon as WeaponRanged).Silenced = true;
			}

			ranged.RangedWeapon.ReloadBonus += desc.SpeedReloadBonus;
		}
	}

	void WeaponRangedBoost_OnPlayerKillEvent(Controller_Enemy killed, DamageInfo damageType)
	{
		// Only headshot kills heal, by the descriptor's Heal amount.
		if(damageType.IsHeadshot && desc.Heal > 0)
			Game.Instance().Player.AddHP(desc.Heal);
	}
}
