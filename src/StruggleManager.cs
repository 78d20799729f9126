/*
 * Tracks the enemies grappling the IActor on this object, with the first list entry acting as the
 * current attacker. BeginStruggle admits attackers according to game options, DefenderAction
 * routes the defender's struggle input to that attacker, and BreakStruggle sends it back to idle.
 * Each Update drops the current attacker once it targets something else, which counts as a
 * civilian rescue when the defender is an NPC, and then prunes dead attackers.
 */
using System.Collections.Generic;
using UnityEngine;

public class StruggleManager : MonoBehaviour
{
    protected IActor m_defender = null;
    protected List<IActor> m_attackers = new List<IActor>();

    private static int MAX_ENEMIES = 1;


    public IActor Attacker
    {
        get 
        {
            if (m_attackers.Count > 0)
            {
                IActor actor = m_attackers[0];
                return actor;
            }
            else
            {
                return null;
            }
        }
    }

    public int AttackerCount
    {
        get { return m_attackers.Count; }
    }

    public float GrabDistance
    {
        get { return m_defender.GrabDistance; }
    }

    public float TakedownDistance
    {
        get { return m_defender.TakedownDistance; }
    }

    public bool Struggling
    {
        get { return (m_attackers.Count == 0) ? false : true; }
    }

    public List<IActor> CurrentAttackers
    {
        get { return m_attackers; }
    }

    /// <summary>
    /// Starts from 1 and only grows for a player defender: +1 for a perk with IncreasedStruggleMax
    /// and +1 while StatusEffect_Adrenaline is attached, so a player with both allows 3.
    /// </summary>
    public int MaxEnemies
    {
        get
        {
            int maxEnemies = MAX_ENEMIES;
            if (m_defender != null && m_defender.IsPlayer)
            {
                CharacterPerkDesc characterPerk = (m_defender as Controller_Runner).CurrentPerk;
                if (characterPerk != null)
                {
                    if (characterPerk.IncreasedStruggleMax == true)
                    {
                        ++maxEnemies;
                    }
                }
                if (m_defender.GameObject.GetComponent<StatusEffect_Adrenaline>())
                {
                    ++maxEnemies;
                }
            }
            return maxEnemies;
        }
    }

    void Awake()
    {
       // Every other member reads m_defender, so the component needs an IActor on the same object.
       m_defender = gameObject.GetComponent(typeof(IActor)) as IActor;
       if( m_defender == null )
       {
           Debug.LogError( "ERROR: StruggleManager::Awake GameObject with StruggleManager must implement IActor." );
           return;
       }
    }

    void Start()
    {
    }

    void Update()
    {
        if (m_defender.HitPoints > 0 && Attacker != null)
        {
            if (Attacker.AwarenessManager.Target != m_defender)
            {
                // Only a switch to another real target, not simply losing the target, counts as
                // rescuing an NPC defender.
                if (Attacker.AwarenessManager.Target != null)
                {
                    if (m_defender is Controller_NPC)
                    {
                        DamageInfo damageInfo = new DamageInfo();
                        damageInfo.AttackerType = DamageTarget.Player;
                        damageInfo.VictimType = DamageTarget.Zombie;
                        damageInfo.SavedCivilian = true;
                        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerSavedCivilian, null);
                        Game.Instance().OnRescue();
                        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
                    }
                }
                m_attackers.Remove(Attacker);
            }
        }

        // Walks backwards so that RemoveAt does not shift entries that have not been checked yet.
        for (int i = m_attackers.Count-1; i >= 0; i--)
        {
            if (m_attackers[i].IsDead == true || m_attackers[i].HitPoints <= 0)
            {
                m_attackers.RemoveAt(i);
            }
        }
    }

    public void BreakStruggle()
    {
        // Forces the current attacker into idle with a 2 second alert override and releases it; it
        // does nothing if the defender is dead or nobody is attacking.
        if (m_defender.HitPoints > 0 && Attacker != null)
        {
            (Attacker as Controller_Enemy).AlertDurationOverride = 2.0f;
            (Attacker as Controller_Enemy).NextState = new EnemyState_Idle();
            m_attackers.Remove(Attacker);
            
        }
    }

    void OnDisable()
    {
        m_attackers.Clear();
    }

    public bool AttackerAction() 
    { 
        return false; 
    }

    public void DefenderAction(ref DamageInfo damageInfo )
    {
        if( !Struggling )
        {
            return;
        }
        // Only the first attacker receives the defender's struggle attack, even when several
        // attackers are listed.
        m_attackers[0].StruggleAttack( ref damageInfo );
    }
    
    /// <summary>
    /// Returns false when struggling is off in the options, when InfectedBlood_Struggle is on, when
    /// the attacker is already listed, or under GodMode while a struggle is underway. Otherwise it
    /// appends the attacker, so the first one accepted becomes Attacker.
    /// </summary>
    public bool BeginStruggle( IActor attacker )
    {
        if( !SingletonMonoBehaviour<GameData>.Instance.Options.Struggle )
        {
            return false;
        }

        if (SingletonMonoBehaviour<GameData>.Instance.Options.InfectedBlood_Struggle)
        {
            return false;
        }

        if( m_attackers.Contains( attacker ) )
        {
            return false;
        }

        if (SingletonMonoBehaviour<GameData>.Instance.Options.GodMode)
        {
            if (Struggling)
            {
                return false;
            }
        }

        m_attackers.Add( attacker );
        return true;
    }

}
