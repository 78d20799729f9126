/*
 * Data asset that holds the bonus amounts for an experience boost. Instantiate builds an
 * ExperienceBoost bound to this asset and to its owner.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Desc/Item/Boost/ExperienceBoost")]
public class ExperienceBoostDesc : BoostDesc
{
    public int DestructableExperienceBonus;
    public int CivSaveExperienceBonus;
    public int KillExperienceBonus;
    public int HeadshotExperienceBonus;
    public int MeleeKillExperienceBonus;
    public float DistanceExperienceBonus;

	public override Item Instantiate (ICharacter owner)
	{
		Boost instance = new ExperienceBoost ();
		instance.Initialize (this, owner);
		return instance;
	}
}
