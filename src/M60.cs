using UnityEngine;

/// <summary>
/// M60 behaves exactly like a normal Automatic weapon.
/// The only difference passes a bool to the Automatic class, to indicate that this is an M60,
/// and to fire incindiary rounds in addition to regular bullets.  Level IV upgrade for M60
/// will have it only fire incindiary after fully upgraded.
/// </summary>
public class M60 : Automatic
{
    private bool Incendiary = false;
    public override void FireWeapon(Vector3 target)
    {
        //Have to check for upgrade here, since weapon was equipped before the player 
        //upgraded the weapon.
        if (Incendiary == false && this.Weapon.WeaponBehaviour.WeaponFullyUpgraded())
        {
            Incendiary = true;
        }
        base.FireWeapon(target);
    }

	protected override DamageInfo GetDamageInfo()
	{
		return new DamageInfo
		{
			WeaponCategory = EWeaponCategory.Secondary,
			AttackerType = DamageTarget.Player,
			Attacker = Owner,
			WeaponType = m_RangedWeapon.WeaponType,
			WeaponDesc = m_RangedWeaponDesc,
			DamageType = EEnemyDamageType.Basic,
			Dismembered = false,
			ShotID = m_shotID,
            AltFire = Incendiary
		};
	}
    protected override void InflictDamage(DamageInfo damageInfo)
    {
        // Inflict damage normally.
        base.InflictDamage(damageInfo);
        

        // If we fired an incindiary round, inflict fire on the target (percentage chance)
        if (Incendiary)
        {
            float lit = Random.value;
            // Each incendiary hit has a 50% chance to ignite the target.
            if (lit < (0.5f))
            {
                IActor actor = damageInfo.Victim.GetComponentInParent(typeof(IActor)) as IActor;
                if (actor != null)
                {
                    // Player actors are skipped unless they are a Pawn.
                    if (!actor.IsPlayer || actor is Pawn)
                    {
                        actor.TakeStatusEffect(EStatusEffect.Fire);

                        StatusEffect_Fire fire = actor.GameObject.GetComponent<StatusEffect_Fire>();
                        if (fire != null)
                        {
                            // The fire status is credited back to this weapon and owner so burn
                            // damage is attributed to the shooter.
                            fire.SetSource(Owner, m_RangedWeapon.WeaponType, m_RangedWeaponDesc);
                        }
                    }
                }
            }
        }

    }

    protected override void RewardRangedPerk(WeaponRangedPerkDesc rangedPerk, Transform rewardTransform)
    {
        base.RewardRangedPerk(rangedPerk, rewardTransform);
    }
}
