/// <summary>
/// Subtypes that refine a mission quest; Total is zero, so an unset subtype reads as Total, and the
/// Zombie_ entries narrow the Zombie case by weapon, run or variety.
/// </summary>
public enum EMissionQuestSubType
{
	Total,
	SingleRun,
	Church,
	Zombie,
	Zombie_Arms,
	Zombie_Grenades,
	Zombie_Machete,
	Zombie_Magnum,
	Zombie_ChainSaw,
	Zombie_SingleRun,
	Zombie_Ten_Different_Weapons,
	Zombie_Headshots_HuntingRifle,
	Zombie_Five_Different_Characters,
	Civilian,
	Streak,
	Frenzy,
	SharpShooter,
	MeleeCritical,
	Weapon,
	Weapon_Max,
	Weapon_Max_Five,
	AssaultRifle_Max,
	Skin,
	Skin_Max,
	Windows,
	PropaneTanks,
	ParkingMeters,
	UniqueDestructibles,
	PlaneCrash,
	Explosions,
	Zombie_Uzi
}
