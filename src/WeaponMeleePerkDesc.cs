/*
 * Perk asset whose inspector flags pick melee events and whose integer and flag fields set
 * rewards, all off or zero by default. Instantiate wraps it in a WeaponMeleePerk initialized for
 * the owner.
 */
using UnityEngine;



[CreateAssetMenu(menuName = "Desc/Item/Perk/WeaponMeleePerk")]
public class WeaponMeleePerkDesc : PerkDesc 
{
	// Only enable the ones that will be used //
	
	[Header("Events")]
	public bool ZombieMeleeKill = false;
	public bool ZombieMeleeCritical = false;
	public bool ZombieMeleeDamage = false;
	public bool BeatDownEvent = false;
	
	[Header("Rewards")]
	public int PrimaryAmmo = 0;
	public int SpecialAmmo = 0;
	public int AccessoryAmmo = 0;
	public int CriticalHit = 0;
	public bool Adrenaline = false;


	public override Item Instantiate(ICharacter owner)
	{
		Boost boost = new WeaponMeleePerk();
		boost.Initialize(this, owner);
		
		return boost;
	}

}
