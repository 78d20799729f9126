/*
 * Gives a rifle a limited run of incendiary shots. A ranged perk reward loads the round count and
 * switches incendiary on, and each shot spends one round before the base shot runs. While
 * incendiary is on, damage info carries it as alt fire and each inflicted hit may set the victim
 * on fire.
 */
using UnityEngine;

public class M16 : Automatic
{
    public int IncendiaryRounds = 0;
    bool Incendiary = false;

    /// <summary>
    /// With N rounds loaded, the first N shots count down to zero and stay incendiary; shot N+1
    /// finds zero and switches incendiary off before firing.
    /// </summary>
    public override void FireWeapon(Vector3 target)
    {
        if (IncendiaryRounds > 0)
        {
            IncendiaryRounds--;
        }
        else
        {
            Incendiary = false;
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
        base.InflictDamage(damageInfo);

        // Incendiary
        if (Incendiary == true)
        {
            // A roll below 0.25 ignites, so about one hit in four.
            float rand = UnityEngine.Random.value;
            if (rand < 0.25f)
            {
                IActor hit = damageInfo.Victim.GetComponentInParent(typeof(IActor)) as IActor;
                if (hit != null)
                {
                    // Players are skipped unless they are also a Pawn.
                    if (!hit.IsPlayer || hit as Pawn != null)
                    {
                        hit.TakeStatusEffect(EStatusEffect.Fire);
                        // Records the owner and weapon on the fire component when one is present.
                        StatusEffect_Fire statusFireCmp = hit.GameObject.GetComponent<StatusEffect_Fire>();
                        if (statusFireCmp != null)
                        {
                            statusFireCmp.SetSource(Owner, m_RangedWeapon.WeaponType, m_RangedWeaponDesc);
                        }
                    }
                }
            }
        }
    }

    protected override void RewardRangedPerk(WeaponRangedPerkDesc rangedPerk, Transform rewardTransform)
    {
        Debug.Log("M16 Perk: Incendiary Round");

        IncendiaryRounds = rangedPerk.SpecialPerkRounds;
        Incendiary = true;

        base.RewardRangedPerk(rangedPerk, rewardTransform);
    }
}
