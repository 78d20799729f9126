/*
 * Boost asset with melee damage and armor amounts. Instantiate returns a WeaponMeleeBoost
 * initialized with this asset and the owner.
 */
using UnityEngine;


[CreateAssetMenu(menuName ="Desc/Item/Boost/WeaponMeleeBoost")]
public class WeaponMeleeBoostDesc : BoostDesc 
{
	public int MeleePower;
	public int ArmorBonus;

	public override Item Instantiate(ICharacter owner)
	{
		Boost boost = new WeaponMeleeBoost();
		boost.Initialize(this, owner);
		
		return boost;
	}

}
