/*
 * Kills any enemy that enters outright, or breaks an object tagged Destructible, and reports the
 * hit as a damage event. OtherEnter builds one DamageInfo and can credit the player as the
 * attacker. Both branches send that DamageInfo through the game event manager.
 */
using UnityEngine;

public class Trigger_KillEnemy : Trigger_Base
{
    [ResourcePathString]
    public string m_impactVFX = null;
    public bool m_sourceIsPlayer = false;
    public Transform m_sourcePosition = null;
    
    public EEnemyDamageType m_damageType = EEnemyDamageType.Explosion;
    public EDeathType m_deathType = EDeathType.Explosion;
    public bool m_dismember = true;

    public override void OtherEnter(Collider Other)
    {
        DamageInfo TheDamage = new DamageInfo();
        // Every hit from this trigger is typed as a support-vehicle weapon, whether or not the
        // player is credited.
        TheDamage.WeaponType = EWeaponType.SupportVehicle;

        if (m_sourceIsPlayer)
        {
            TheDamage.AttackerType = DamageTarget.Player;
            TheDamage.Attacker = Game.Instance().Player;
        }


        Controller_Enemy Enemy = Other.GetComponent<Controller_Enemy>();
        if (Enemy != null)
        {
            TheDamage.DamageType = m_damageType;
            TheDamage.Dismembered = m_dismember;
            // Damage equals the enemy's current hit points, so the single TakeDamage call below
            // removes all of them.
            TheDamage.DamageAmount = Enemy.HitPoints;
            Vector3 position = m_sourcePosition.position;
            // Moves the source point onto the y = 0 plane before the enemy turns toward it; for
            // example, (4, 3, 10) becomes (4, 0, 10).
            position.y = 0;
            Enemy.transform.LookAt(position);
            Enemy.DeathType = m_deathType;
            Enemy.TakeDamage(ref TheDamage);

            if (!string.IsNullOrEmpty(m_impactVFX))
            {
                Enemy.PartManager.PlayBloodOnBody(m_impactVFX);
            }
            Game.Instance().Player.SlomoManager.Slomo(ESlomoType.Headshot);

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, TheDamage);
        }
        else if (Other.gameObject.tag == "Destructible")
        {
            Destructible TheDestructible = Other.gameObject.GetComponent<Destructible>();
            if (TheDestructible != null)
            {
                TheDestructible.ActivateDestruction();
                Game.Instance().OnDestructableDestroyed(TheDestructible);

                TheDamage.VictimType = DamageTarget.Destructible;
                TheDamage.Victim = TheDestructible.gameObject;
            }

            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, TheDamage);
        }
    }
}
