/*
 * Perk asset whose inspector flags pick ranged-combat, civilian and destruction events and whose
 * integer fields set ammo and round rewards. All of them are off or zero by default.
 */
using UnityEngine;



[CreateAssetMenu(menuName = "Desc/Item/Perk/WeaponRangedPerk")]
public class WeaponRangedPerkDesc : PerkDesc 
{
	// Only enable the ones that will be used //

	[Header("Events")]
	public bool ZombieBodyShot = false;
	public bool ZombieHeadShot = false;
	public bool CivilianSave = false;
	public bool CivilianKill = false;
	public bool DestructibleDestroyed = false;
	public bool Sharpshooter = false;
	public bool KillStreak = false;
	public bool KillFrenzie = false;
	public bool DoubleKill = false;

	[Header("Rewards")]
	public int ClipAmmo = 0;
	public int ReserveAmmo = 0;
	public int SpecialPerkRounds = 0;
	public int AccessoryAmmo = 0;
	




	/// <summary>
	/// Returns a WeaponRangedPerk initialized with this asset and the owner, typed as a Boost.
	/// </summary>
	public override Item Instantiate(ICharacter owner)
	{
		Boost boost = new WeaponRangedPerk();
		boost.Initialize(this, owner);
		
		return boost;
	}
}
