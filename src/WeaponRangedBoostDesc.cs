/*
 * Boost asset holding reload, accuracy, stopping-power, piercing, heal and clip-size amounts and a
 * silencer flag, all zero or false by default. Instantiate returns a WeaponRangedBoost initialized
 * with it.
 */
using UnityEngine;


[CreateAssetMenu(menuName ="Desc/Item/Boost/WeaponRangedBoost")]
public class WeaponRangedBoostDesc : BoostDesc 
{
	public int SpeedReloadBonus = 0;
	
	//
	// OUT
	//
	public bool Silencer = false;
	public int AccuracyBonus = 0;
	
	public int StoppingPowerBonus = 0;
	public int PiercingBonus = 0;

	public int Heal = 0;

	public int ClipSizeBonus = 0;

	public override Item Instantiate(ICharacter owner)
	{
		Boost boost = new WeaponRangedBoost();
		boost.Initialize(this, owner);
		
		return boost;
	}

}
