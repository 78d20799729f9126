/*
 * Drives a weapon's scene object: it holds the muzzle socket, muzzle effects, description and
 * item, and finds its owning actor further up the hierarchy. While enabled it listens to the game
 * event manager and to the animation open and close weapon events. Firing raises a target alert
 * unless the weapon is silenced, and PlayWeaponEffects plays the muzzle sound and a pooled muzzle
 * flash. Kill and damage events go through perk checks that only pass once the weapon item is
 * fully upgraded. A matching perk gives the player ammo, health, XP and cash, spawns an effect,
 * saves game data and shows a message. Subclasses supply drawing, sheathing and the open and close
 * handlers.
 */
using UnityEngine;

public abstract class WeaponBehaviour : MonoBehaviour
{
    [SerializeField]
    protected GameObject m_muzzleSocket;
    [ResourcePathString]
    [SerializeField]
    protected string m_muzzleVfxPath;
    [SerializeField]
    private WeaponDesc m_desc;
    [SerializeField]
    private Weapon m_weap;
    [SerializeField]
    private bool m_silenced;
    [SerializeField]
    protected AudioEventRandom m_muzzleSfx;
    /// <summary>
    /// Filled lazily by Owner; never cleared, so the first actor found stays the owner.
    /// </summary>
    private IActor m_owner;

    public WeaponDesc Desc
    {
        get { return m_desc; }
        set { m_desc = value; }
    }

    public Weapon Weapon
    {
        get { return m_weap; }
        set { m_weap = value; }
    }

    public bool Silenced
    {
        get { return m_silenced; }
        set { m_silenced = value; }
    }

    public GameObject MuzzleSocket
    {
        get { return m_muzzleSocket; }
    }

    public IActor Owner
    {
        get
        {
            // Searches this object and its parents for the first component implementing IActor.
            // While none is found the field stays null and the search repeats on every access.
            m_owner = m_owner ?? gameObject.GetComponentInParent(typeof(IActor)) as IActor;
            return m_owner;
        }
    }

    protected virtual void Start()
    {

    }

    protected virtual void OnDestroy()
    {

    }

    public virtual void OnWeaponGameStart()
    {
        // Only player-owned weapons notify Game; a weapon with no actor above it skips the call.
        if( Owner != null && Owner.IsPlayer )
        {
            Game.Instance().OnPlayerWeaponStart(this);
        }
    }

    public virtual void OnWeaponGameEnded()
    {

    }

    public virtual void OnEnable()
    {
        if( SingletonMonoBehaviour<GameEventManager>.Instance != null )
        {
            // Removing the handler before adding it keeps it registered once when the component is
            // disabled and enabled again.
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent += HandleEvents;
        }

        if( Game.Instance() != null && Game.Instance().AnimEventManager != null )
        {
            Game.Instance().AnimEventManager.OpenWeapon += HandleEvent_OpenWeapon;
            Game.Instance().AnimEventManager.CloseWeapon += HandleEvent_CloseWeapon;
        }

        // Desc is read without a null check, so it must be assigned before the component is
        // enabled. The warning only fires for primary and special slot weapons.
        if( string.IsNullOrEmpty(m_muzzleVfxPath) && (Desc.m_equipmentSlot == EEquipmentSlot.PrimaryWeapon || Desc.m_equipmentSlot == EEquipmentSlot.SpecialWeapon) )
        {
            Debug.LogWarning(name + " does not have a muzzle flash assigned");
        }
    }

    public virtual void OnDisable()
    {
        if( SingletonMonoBehaviour<GameEventManager>.Instance != null )
        {
            // Unsubscribes the same handlers OnEnable added, so a disabled weapon gets no game or
            // animation events.
            SingletonMonoBehaviour<GameEventManager>.Instance.BroadcastGameEvent -= HandleEvents;
        }

        if( Game.Instance() != null && Game.Instance().AnimEventManager != null )
        {
            Game.Instance().AnimEventManager.OpenWeapon -= HandleEvent_OpenWeapon;
            Game.Instance().AnimEventManager.CloseWeapon -= HandleEvent_CloseWeapon;
        }
    }

    public virtual void ReadyWeaponForFire()
    {

    }

    public virtual void FireWeapon(Vector3 target)
    {
        // Looks the actor up again instead of using the cached Owner. A silenced weapon returns
        // before the broadcast, so its shots raise no TARGET_ALERT.
        IActor actor = ((MonoBehaviour)GetComponentInParent(typeof(IActor))) as IActor;
        if( Silenced )
        {
            return;
        }

        if( actor != null )
        {
            GlobalMessenger.Broadcast<IActor>(BroadcastMessages.TARGET_ALERT, actor);
        }
    }

    public virtual void StopFiring()
    {

    }

    public virtual void AimWeapon()
    {

    }

    public abstract void DrawWeapon();

    public abstract void SheathWeapon();

    public abstract void HandleEvent_CloseWeapon();

    public abstract void HandleEvent_OpenWeapon();

    private void HandleEvents(GameEvent gameEvent)
    {
        // Kill-type events always trigger the player's kill slow motion, even when HandleSpecials
        // awards nothing. DamageEvent data is cast to DamageInfo with a direct cast, and null data
        // is skipped.
        switch( gameEvent.EventType )
        {
            case GameEventType.KillStreak:
            case GameEventType.KillFrenzy:
            case GameEventType.SharpShooter:
            case GameEventType.BeatDown:
            case GameEventType.DoubleKill:
            case GameEventType.TripleKill:
            case GameEventType.QuadKill:
            case GameEventType.PentaKill:
                HandleSpecials(gameEvent.EventType);
                Game.Instance().Player.SlomoManager.Slomo(ESlomoType.KillEvent);
                break;

            case GameEventType.DamageEvent:
                DamageInfo damageInfo = (DamageInfo)gameEvent.Data;
                if( damageInfo != null )
                {
                    HandleDamageEvent(damageInfo);
                }
                break;
        }
    }
    
    public bool WeaponFullyUpgraded()
    {
        // Fully upgraded means the level has reached the number of level costs. For example, with
        // 4 costs, level 4 or higher passes. A null Weapon gives false.
        if (Weapon != null && Weapon.Level >= Weapon.Desc.LevelCosts.Length)
            return true;
        return false;
    }

    private void HandleSpecials(GameEventType eventType)
    {
        if( !WeaponFullyUpgraded() )
        {
            return;
        }

        if ((Weapon != null) && (Weapon.BoostDesc != null))
        {
            // The boost is tried as a ranged perk first; it is only checked as a melee perk when
            // it is not ranged.
            WeaponRangedPerkDesc rangedPerk = Weapon.BoostDesc as WeaponRangedPerkDesc;
            if (rangedPerk != null)
            {
                // The DoubleKill flag covers double through penta kills, and BeatDown only rewards
                // melee perks. These rewards are placed at the weapon's own transform.
                if ((rangedPerk.KillStreak && eventType == GameEventType.KillStreak) ||
                     (rangedPerk.KillFrenzie && eventType == GameEventType.KillFrenzy) ||
                     (rangedPerk.Sharpshooter && eventType == GameEventType.SharpShooter) ||
                     (rangedPerk.DoubleKill && (eventType == GameEventType.DoubleKill || eventType == GameEventType.TripleKill || eventType == GameEventType.QuadKill || eventType == GameEventType.PentaKill)))
                {
                    RewardRangedPerk(rangedPerk, transform);
                }
            }
            else
            {
                WeaponMeleePerkDesc meleePerk = Weapon.BoostDesc as WeaponMeleePerkDesc;
                if( (meleePerk != null) && meleePerk.BeatDownEvent && eventType == GameEventType.BeatDown )
                {
                    RewardMeleePerk(meleePerk, transform);
                }
            }
        }
    }

    protected virtual void HandleDamageEvent(DamageInfo damageInfo)
    {
        if( !WeaponFullyUpgraded() )
        {
            return;
        }

        // Damage perks only apply to damage the player dealt. Each perk type has its own handler,
        // chosen by the boost's runtime type.
        if( damageInfo.AttackerType == DamageTarget.Player )
        {
            if( Weapon != null )
            {
                WeaponRangedPerkDesc rangedPerk = Weapon.BoostDesc as WeaponRangedPerkDesc;
                if( rangedPerk != null )
                {
                    HandleRangedDamage(damageInfo, rangedPerk);
                }

                WeaponMeleePerkDesc meleePerk = Weapon.BoostDesc as WeaponMeleePerkDesc;
                if( meleePerk != null )
                {
                    HandleMeleeDamage(damageInfo, meleePerk);
                }
            }
        }
    }

    private void HandleMeleeDamage(DamageInfo damageInfo, WeaponMeleePerkDesc meleePerk)
    {
        // A chance of 1 or more always passes. Otherwise the roll passes when Random.value is at
        // or below the chance, so 0.25 passes about one time in four.
        if( meleePerk.m_chance < 1.0f && Random.value > meleePerk.m_chance )
        {
            return;
        }

        // The reward effect defaults to the weapon's position. For zombie victims it moves to the
        // enemy's head. This local hides the component's transform property.
        Transform transform = gameObject.transform;
        if( damageInfo.VictimType == DamageTarget.Zombie )
        {
            Controller_Enemy enemyController = damageInfo.Victim.GetComponentInParent(typeof(Controller_Enemy)) as Controller_Enemy;
            if( enemyController != null )
            {
                transform = enemyController.PartManager.Head;
            }
        }

        // Critical Melee Hit
        //
        if( meleePerk.ZombieMeleeCritical && damageInfo.VictimType == DamageTarget.Zombie &&
            (damageInfo.DamageType == EEnemyDamageType.CriticalMelee ||
             damageInfo.DamageType == EEnemyDamageType.MeleeDecapitate)
            )
        {
            RewardMeleePerk(meleePerk, transform);
        }
        // Zombie Kill
        //
        else if( meleePerk.ZombieMeleeKill && damageInfo.VictimType == DamageTarget.Zombie && damageInfo.VictimKilled )
        {
            RewardMeleePerk(meleePerk, transform);
        }

        // Damage
        //
        else if( meleePerk.ZombieMeleeDamage )
        {
            RewardMeleePerk(meleePerk, transform);
        }
    }

    private void HandleRangedDamage(DamageInfo damageInfo, WeaponRangedPerkDesc rangedPerk)
    {
        if( rangedPerk.m_chance < 1.0f && Random.value > rangedPerk.m_chance )
        {
            return;
        }

        Transform transform = gameObject.transform;
        // Picks where the reward effect appears: the zombie's head, the destructible's glint
        // socket, or the NPC's or civilian's head socket. If none of these applies, it stays at
        // the weapon.
        if( damageInfo.Victim != null )
        {
            if( damageInfo.VictimType == DamageTarget.Zombie )
            {
                Controller_Enemy enemyController = damageInfo.Victim.GetComponentInParent(typeof(Controller_Enemy)) as Controller_Enemy;
                if( enemyController != null )
                {
                    transform = enemyController.PartManager.Head;
                }
            }
            else if( damageInfo.VictimType == DamageTarget.Destructible )
            {
                Destructible destructible = damageInfo.Victim.GetComponentInParent(typeof(Destructible)) as Destructible;
                if( destructible != null )
                {
                    transform = destructible.GlintSocket.transform;
                }
            }
            else if( damageInfo.VictimType == DamageTarget.NPC || damageInfo.VictimType == DamageTarget.Civilian )
            {
                Controller_NPC npcController = (Controller_NPC)damageInfo.Victim.GetComponentInParent(typeof(Controller_NPC)) as Controller_NPC;
                if( npcController != null )
                {
                    transform = npcController.m_headSocket;
                }
            }
        }


        // Normal body shots
        //
        if( rangedPerk.ZombieBodyShot &&
            damageInfo.VictimType == DamageTarget.Zombie &&
            damageInfo.DamageType != EEnemyDamageType.Headshot &&
            damageInfo.DamageType != EEnemyDamageType.Critical &&
            damageInfo.DamageType != EEnemyDamageType.CriticalHeavy &&
            damageInfo.DamageType != EEnemyDamageType.CriticalShotgun )
        {
            RewardRangedPerk(rangedPerk, transform);
        }

        // Head shots
        //
        else if( rangedPerk.ZombieHeadShot &&
                 damageInfo.VictimType == DamageTarget.Zombie &&
                 (damageInfo.DamageType == EEnemyDamageType.Headshot ||
                  damageInfo.DamageType == EEnemyDamageType.Critical ||
                  damageInfo.DamageType == EEnemyDamageType.CriticalHeavy ||
                  damageInfo.DamageType == EEnemyDamageType.HeadshotShotgun ||
                  damageInfo.DamageType == EEnemyDamageType.CriticalShotgun) )
        {
            RewardRangedPerk(rangedPerk, transform);
        }

        // Civilian Save
        //
        else if( rangedPerk.CivilianSave && damageInfo.VictimType == DamageTarget.Zombie && damageInfo.SavedCivilian )
        {
            RewardRangedPerk(rangedPerk, transform);
        }

        // Civilian Kill
        //
        else if( rangedPerk.CivilianKill &&
                 ((damageInfo.VictimType == DamageTarget.NPC) || (damageInfo.VictimType == DamageTarget.Civilian)) &&
                 damageInfo.VictimKilled )
        {
            RewardRangedPerk(rangedPerk, transform);
        }

        // Destructible
        //
        else if( rangedPerk.DestructibleDestroyed && damageInfo.VictimType == DamageTarget.Destructible )
        {
            RewardRangedPerk(rangedPerk, transform);
        }
    }

    protected virtual void RewardRangedPerk(WeaponRangedPerkDesc rangedPerk, Transform rewardTransform)
    {
        // Ranged perks refill the current clip, the reserve and the accessory ammo, then apply the
        // shared rewards.
        Game.Instance().Player.AwardAmmo(rangedPerk.ClipAmmo, AmmoLocation.CurrentClip);
        Game.Instance().Player.AwardAmmo(rangedPerk.ReserveAmmo, AmmoLocation.CurrentReserve);
        Game.Instance().Player.AwardAmmo(rangedPerk.AccessoryAmmo, AmmoLocation.Accessory);
        RewardPerk(rangedPerk, rewardTransform);
    }

    protected virtual void RewardMeleePerk(WeaponMeleePerkDesc meleePerk, Transform rewardTransform)
    {
        Game.Instance().Player.AwardAmmo(meleePerk.PrimaryAmmo, AmmoLocation.PrimaryWeapon);
        Game.Instance().Player.AwardAmmo(meleePerk.SpecialAmmo, AmmoLocation.SecondaryWeapon);
        Game.Instance().Player.AwardAmmo(meleePerk.AccessoryAmmo, AmmoLocation.Accessory);
        // CriticalOverride alternates between counting down and refilling. From 0 with CriticalHit
        // 3 it becomes 3, the next three rewards take it to 2, 1 and 0, and the fourth adds 3
        // again.
        WeaponMelee meleeWeapon = Weapon as WeaponMelee;
        if( meleeWeapon != null )
        {
            if( meleeWeapon.CriticalOverride > 0 )
            {
                meleeWeapon.CriticalOverride--;
            }
            else
            {
                meleeWeapon.CriticalOverride += meleePerk.CriticalHit;
            }
        }

        if( meleePerk.Adrenaline )
        {
            // Adrenaline is applied to the player as a status effect, not to the weapon.
            Game.Instance().Player.TakeStatusEffect(EStatusEffect.Adrenaline);
        }

        RewardPerk(meleePerk, rewardTransform);
    }

    private void RewardPerk(PerkDesc perk, Transform rewardTransform)
    {
        // Shared by both perk kinds: health, XP and cash. The effect spawns at the chosen
        // transform, game data is saved on every reward, and the perk's name and description are
        // shown as a message.
        Game.Instance().Player.AddHP(perk.Health);
        Game.Instance().PlayerExperience += perk.XP;
        Game.Instance().OnPickUpCash(perk.Cash);

        if( !string.IsNullOrEmpty(perk.VFXPath) )
        {
            SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Spawn(perk.VFXPath, rewardTransform.position, rewardTransform.rotation);
        }

        SingletonMonoBehaviour<GameData>.Instance.Save();
        MessageEvent me = new MessageEvent();
        me.Text1 = perk.m_name;
        me.Text2 = perk.m_description;
        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.ShowMessage, me);
    }

    public virtual void PlayWeaponEffects()
    {
        if( m_muzzleSfx != null )
        {
            m_muzzleSfx.Play(this.transform);
        }

        // Without a muzzle flash path only the sound plays. When a path is set, m_muzzleSocket
        // must be assigned, because it is read without a null check.
        if( string.IsNullOrEmpty(m_muzzleVfxPath) )
        {
            return;
        }
        
        GameObject flash = SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Spawn(m_muzzleVfxPath, m_muzzleSocket.transform.position, m_muzzleSocket.transform.rotation);
        if( flash != null )
        {
            ParticleSystem particleSystem = flash.GetComponent<ParticleSystem>();
            if( particleSystem != null )
            {
                // A pooled flash can return with particles left from its last use. Stopping,
                // clearing and deactivating it before moving it and playing again restarts the
                // burst cleanly at the muzzle.
                particleSystem.Stop(true);
                particleSystem.Clear(true);
                particleSystem.gameObject.SetActive(false);
                particleSystem.transform.position = m_muzzleSocket.transform.position;
                particleSystem.transform.rotation = m_muzzleSocket.transform.rotation;
                particleSystem.gameObject.SetActive(true);
                particleSystem.Play(true);
            }
        }
    }

    public virtual InputMessage.InputType GetInputMethod()
    {
        // The default input type is OnRelease; subclasses override this to change how firing is
        // triggered.
        return InputMessage.InputType.OnRelease;
    }
}
