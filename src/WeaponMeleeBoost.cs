/*
 * While active, this boost adds melee damage to each melee weapon the player starts and applies an
 * armor bonus for each game. BeginBoost caches the descriptor and subscribes only the handlers
 * that its nonzero values need. EndBoost unsubscribes using the same tests, so both must see the
 * same descriptor. The start handler records how much armor the clamp let through so the end
 * handler removes exactly that.
 */
using UnityEngine;

[System.Serializable]
public class WeaponMeleeBoost : Boost 
{
	WeaponMeleeBoostDesc desc;
	[System.NonSerialized]
	float appliedArmorBonus;

	public override void BeginBoost ()
	{
		desc = this.Desc as WeaponMeleeBoostDesc;
		
		if(desc == null)
			return;

		if(desc.MeleePower > 0)
			Game.Instance().OnPlayerWeaponStartEvent += WeaponMeleeBoost_OnPlayerWeaponStartEvent;

		if(desc.ArmorBonus != 0)
		{
			Game.Instance().OnGameStarted += WeaponMeleeBoost_OnGameStarted;
			Game.Instance().OnGameEndeded += WeaponMeleeBoost_OnGameEndeded;
		}
	}

	public override void EndBoost ()
	{
		if(desc == null)
			return;
		
		if(desc.ArmorBonus != 0)
		{
			Game.Instance().OnGameStarted -= WeaponMeleeBoost_OnGameStarted;
			Game.Instance().OnGameEndeded -= WeaponMeleeBoost_OnGameEndeded;
		}

		if(desc.MeleePower > 0)
			Game.Instance().OnPlayerWeaponStartEvent -= WeaponMeleeBoost_OnPlayerWeaponStartEvent;
	}

	void WeaponMeleeBoost_OnPlayerWeaponStartEvent (WeaponBehaviour weap)
	{
		if(weap.Weapon is WeaponMelee)
			(weap.Weapon as WeaponMelee).DamageBonus += desc.MeleePower;
	}

	void WeaponMeleeBoost_OnGameStarted ()
	{
		float armorBefore = Game.Instance().Player.ArmorBonus;
		Game.Instance().Player.ArmorBonus = Mathf.Clamp(armorBefore + desc.ArmorBonus, 0.0f, 10.0f);
		// The applied amount can be negative: armor 3 with a bonus of -5 clamps to 0, so -3 is
		// recorded and 3 is restored at the end.
		appliedArmorBonus = Game.Instance().Player.ArmorBonus - armorBefore;
	}

	/// <summary>
	/// Subtracts only what the clamp let through on start, so 8 + 5 clamped to 10
	/// ends at 8.
	/// </summary>
	void WeaponMeleeBoost_OnGameEndeded ()
	{
		Game.Instance().Player.ArmorBonus -= appliedArmorBonus;
		appliedArmorBonus = 0.0f;
	}
}
