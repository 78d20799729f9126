/*
 * Drives a breakable prop. At Start it rolls once for a pickup drop (cash, ammo or an accessory)
 * and picks the glint effect that marks the prop. Each ActivateDestruction call moves it one mesh
 * stage along, spawns effects and sound, and releases its Rigidbody so it can fall. Update runs
 * distance-based VFX, plays the glint once as the player nears a dropping prop in survival mode,
 * removes the Rigidbody after the break settles, and counts down delayed breaks set by
 * OnNearbyExplosion. A parent ScrollingEnvironmentPrefab's ResetEvent calls Reset to restore the
 * intact look, and subclasses extend ActivateDestruction and Reset.
 */
using UnityEngine;
using Rust.ObjectPooling;
using System;
using System.Collections.Generic;

public class Destructible : MonoBehaviour
{

    /// <summary>
    /// Invoked at the end of every accepted ActivateDestruction call, including the intermediate
    /// mesh stages and not only the final break.
    /// </summary>
    public System.Action OnDestroy;



    [HideInInspector]
    [SerializeField] protected bool m_dropActive = false;
    public bool StopsBullet
    {
        get { return m_stopsBullet; }
    }

    public bool DropActive
    {
        get { return m_dropActive; }
    }

    public bool GuaranteedCash
    {
        get { return m_guaranteedCash; }
    }

    public bool GuaranteedAmmo
    {
        get { return m_guaranteedAmmo; }
    }

    public bool GuaranteedAccessory
    {
        get { return m_guaranteedAccessory; }
    }

    public bool GuaranteedAccessoryPickup
    {
        get { return m_guaranteedAccessoryPickup; }
    }

    /// <summary>
    /// When true, Start gives a 20% roll for a guaranteed cash drop. The ammo flag gets its own 20%
    /// roll only if cash was not chosen.
    /// </summary>
    [SerializeField] protected bool m_canBeGuaranteeedCash = true;
    [SerializeField] protected bool m_canBeGuaranteeedAmmo = true;
    [SerializeField] protected bool m_canDropAccessory = true;

    /// <summary>
    /// Base chance in the range 0 to 1 that a drop is active. Start compares it against
    /// UnityEngine.Random.value, so 0.25 means about one prop in four.
    /// </summary>
    [SerializeField] protected float m_dropChance = 0.25f;

    /// <summary>
    /// These flags make Update measure the approach along z instead of x, with opposite signs for
    /// the two flags. m_onZAway wins if both are set.
    /// </summary>
    [SerializeField] protected bool m_onZAway = false;
    [SerializeField] protected bool m_onZTowards = false;

    /// <summary>
    /// The glint plays once the signed approach distance computed in Update exceeds this value. At
    /// -1.25 it fires while the player is still 1.25 units short of the prop.
    /// </summary>
    [SerializeField] protected float m_glintDistance = -1.25f;

    public ParticleSystem m_activeVFX;
    /// <summary>
    /// When false, m_activeVFX starts playing in Start and Update leaves it alone.
    /// </summary>
    public bool m_toggleVFXOnDistance = true;

    /// <summary>
    /// Resource path chosen in Start: the cash path, else the ammo path, else the plain glint path.
    /// </summary>
    string m_glint = string.Empty;
    [SerializeField] [ResourcePathString] private string m_glintParticlePath = "VFX/Environment/p_env_glint";
    [SerializeField] [ResourcePathString] private string m_glintCashParticlePath = "VFX/Environment/p_env_glint_cash";
    [SerializeField] [ResourcePathString] private string m_glintAmmoParticlePath = "VFX/Environment/p_env_glint_ammo";

    [SerializeField] [ResourcePathString] private string m_explosionParticlePath;
    [SerializeField] protected GameObject m_glintSocket;
    public GameObject GlintSocket
    {
        get { return m_glintSocket == null ? gameObject : m_glintSocket; }
    }

    /// <summary>
    /// Seconds left before Update removes a broken prop's Rigidbody; each ActivateDestruction call
    /// sets it to 5.
    /// </summary>
    private float m_destroyTime;

    public EDestructibleType m_type = EDestructibleType.Default;
    /// <summary>
    /// Next effect socket to use. It advances with each effect spawned, so every socket fires once
    /// until Reset.
    /// </summary>
    private int m_fxSocketIndex = 0;
    /// <summary>
    /// Index of the visible mesh in m_meshes; the last index is the fully broken stage.
    /// </summary>
    private int m_meshStateIndex = 0;
    private bool m_glintPlayed = false;
    private bool m_guaranteedCash = false;
    private bool m_guaranteedAmmo = false;
    private bool m_guaranteedAccessory = false;
    private bool m_guaranteedAccessoryPickup = false;

    /// <summary>
    /// Ordered break stages. Element 0 is intact, each ActivateDestruction shows the next one, and
    /// reaching the last marks the prop destroyed.
    /// </summary>
    [SerializeField] protected List<GameObject> m_meshes = new List<GameObject>();
    [SerializeField] protected List<GameObject> m_fxSockets = new List<GameObject>();
    [SerializeField] protected DestructablePhysics m_physicsSettings = new DestructablePhysics();
    [SerializeField] protected bool m_stopsBullet = true;
    [SerializeField] protected bool m_attachParticles = false;

    [SerializeField] protected AudioSource m_audioSource = null;

    public List<AudioClip> m_audioDestruction = new List<AudioClip>();
    [Serializable]
    public class DestructionInfo
    {
        [ResourcePathString]
        public string m_audioDestructionPath;
    }

    public List<DestructionInfo> m_DestructionInfo = new List<DestructionInfo>();

    protected Controller_Runner m_player;
    public Controller_Runner Player
    {
        get
        {
            // Caches the game's player once it is non-null; while it is null, each access looks it
            // up again.
            m_player = m_player ?? Game.Instance().Player;
            return m_player;
        }
    }

    protected Transform m_playerTransform;
    protected Transform PlayerTransform
    {
        get
        {
            if ((m_playerTransform == null)
                && (Game.Instance().Player != null))
            {
                m_playerTransform = Game.Instance().Player.GetTransform();
            }
            return m_playerTransform;
        }
    }

    protected Rigidbody m_rigidbody;
    public DestructablePhysics PhysicsSettings
    {
        get { return m_physicsSettings; }
    }
    protected ScrollingEnvironmentPrefab m_enviroPrefab;
    /// <summary>
    /// Seconds of delay for each unit of distance from an exploding neighbour; see
    /// OnNearbyExplosion.
    /// </summary>
    protected float m_delayMultiplier = 0.08f;
    /// <summary>
    /// Countdown for a delayed break, and Update calls ActivateDestruction when it crosses zero. A
    /// value of zero or less means no break is pending.
    /// </summary>
    protected float m_timeBeforeDestruction = 0.0f;
    protected bool m_destroyed = false;
    /// <summary>
    /// True only when a Rigidbody was found and ForceApplied is above zero; each break then calls
    /// ApplyPhysics.
    /// </summary>
    protected bool m_usesPhysics = false;



    protected virtual void OnEnable()
    {
        //  parent is needed to start collider after destructible has fallen.  We can't have both in the sam prefab.
        m_enviroPrefab = GetComponentInParent<ScrollingEnvironmentPrefab>();
        if (m_enviroPrefab != null)
        {
            // Removing the handler before adding it keeps exactly one subscription when the object
            // is enabled more than once.
            m_enviroPrefab.ResetEvent -= Reset;
            m_enviroPrefab.ResetEvent += Reset;
        }
        // Runs on every enable, so a re-enabled prop starts intact.
        Reset();
    }
    protected virtual void OnDisable()
    {
        if (m_enviroPrefab != null)
        {
            // Unsubscribing stops the parent from resetting a disabled prop.
            m_enviroPrefab.ResetEvent -= Reset;
        }
    }
    protected virtual void Start()
    {
        // This is the base roll. The guaranteed rolls below can only turn the drop on, never off.
        m_dropActive = UnityEngine.Random.value < m_dropChance;

        m_glint = string.Empty;

        if(m_canBeGuaranteeedCash)
        {
            if (UnityEngine.Random.value < 0.2f)
            {
                m_dropActive = true;
                m_guaranteedCash = true;
                m_glint = m_glintCashParticlePath;
            }
        }

        // Ammo is rolled only when cash was not chosen, so one prop carries at most one of the
        // two.
        if (m_glint == string.Empty && m_canBeGuaranteeedAmmo)
        {
            if (UnityEngine.Random.value < 0.2f)
            {
                m_dropActive = true;
                m_guaranteedAmmo = true;
                m_glint = m_glintAmmoParticlePath;
            }

            
        }
        // Props with a plain drop, an accessory drop or no drop use the default glint path.
        if (m_glint == string.Empty)
        {
            m_glint = m_glintParticlePath;

        }
        // Accessory rolls happen only when nothing above activated a drop. For example, a pickup
        // chance of 0.05 plus a drop increase of 0.1 gives a 15% roll.
        if(!m_dropActive)
        {
            if (m_canDropAccessory)
            {
                if (Game.Instance().Player.CurrentAccessory != null)
                {
                    if (UnityEngine.Random.value < ((Game.Instance().Player.CurrentAccessory.Desc as AccessoryDesc).m_randomPickUpChance + Game.Instance().Player.m_accessoryDropIncrease))
                    {
                        m_dropActive = true;
                        m_guaranteedAccessory = true;
                    }
                }

                // The accessory pickup roll needs player level 5 or higher and runs only if the
                // current-accessory roll failed.
                if (!m_guaranteedAccessory && GameData.Instance.PlayerData.PlayerLevel >= 5)
                {
                    if (Game.Instance().Player.CurrentAccessoryPickup != null)
                    {
                        if (UnityEngine.Random.value < ((Game.Instance().Player.CurrentAccessoryPickup.Desc as AccessoryDesc).m_randomPickUpChance + Game.Instance().Player.m_accessoryDropIncrease))
                        {
                            m_dropActive = true;
                            m_guaranteedAccessoryPickup = true;
                            Debug.Log("Random Accessory Pickup Drop!!!");
                        }
                    }
                }
            }
        }


        if (m_audioSource == null)
        {
            m_audioSource = gameObject.GetComponent<AudioSource>();
        }

        // An external Rigidbody in the physics settings takes precedence over one on this object.
        m_rigidbody = PhysicsSettings.ExternalRigidbody;
        if (m_rigidbody == null)
        {
            m_rigidbody = GetComponent<Rigidbody>();
        }
        if (m_rigidbody != null)
        {
            // The body is held in place until the prop breaks: no gravity, rotation frozen and put
            // to sleep. ActivateDestruction lifts all of these.
            m_rigidbody.useGravity = false;
            m_rigidbody.constraints = (RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ);
            m_rigidbody.Sleep();

            m_usesPhysics = PhysicsSettings.ForceApplied > 0;
        }

        if (!m_toggleVFXOnDistance && m_activeVFX != null)
        {
            m_activeVFX.Play();
        }
    }
    protected virtual void Update()
    {
        if (m_activeVFX != null && m_toggleVFXOnDistance)
        {
            if (!m_activeVFX.isPlaying)
            {
                // Starts the effect when the player is behind the prop on x by less than 10 units.
                // A player at 95 and a prop at 100 give -5, which is above -10.
                if (Game.Instance().Player.transform.position.x < transform.position.x)
                {
                    if (Game.Instance().Player.transform.position.x - transform.position.x > -10.0f)
                    {
                        m_activeVFX.Play();
                    }
                }
            }
            else if (m_activeVFX.isPlaying)
            {
                // Stops the effect once the player is more than 10 units past the prop. A player
                // at 111 and a prop at 100 give 11.
                if (Game.Instance().Player.transform.position.x - transform.position.x > 10.0f)
                {
                    m_activeVFX.Stop();
                }
            }
        }

        // After the final break the piece falls for at most 5 seconds, or until the physics engine
        // puts it to sleep. Its Rigidbody is then removed and the reference cleared, so this
        // branch runs only once.
        if (m_destroyed && m_rigidbody != null)
        {
            m_destroyTime -= Time.deltaTime;
            if ((m_destroyTime < 0.0f)
                    || (m_rigidbody.IsSleeping()))
            {
                Destroy(GetComponent<Rigidbody>());
                m_rigidbody = null;
            }
        }

        // The glint plays at most once per Start, only in survival mode, and only for a prop that
        // has an active drop and is not yet broken.
        if((!m_destroyed)
            && (m_dropActive)
            && (GlintSocket != null)
            && (!m_glintPlayed)
            && (Game.Instance().SurvivalMode)
            && (PlayerTransform != null))
        {
            bool inRange = true;

            // By default the approach is measured along x. A prop at 100 and a player at 99 give
            // -1, which is above the default -1.25, so the glint plays.
            float z = PlayerTransform.position.x - transform.position.x;
            if(m_onZAway)
            {
                // When measuring along z, the player must also be within 5 units on x.
                z = PlayerTransform.position.z - transform.position.z;
                if (Mathf.Abs(PlayerTransform.position.x - transform.position.x) > 5.0f)
                {
                    inRange = false;
                }
            }
            else if (m_onZTowards)
            {
                z = transform.position.z - PlayerTransform.position.z;
                if (Mathf.Abs(PlayerTransform.position.x - transform.position.x) > 5.0f)
                {
                    inRange = false;
                }
            }
            
            if (inRange && z > m_glintDistance)
            {
                m_glintPlayed = true;
                // The glint is spawned from the pool at the socket, and it is parented to this
                // prop only if it carries a ParticleSystem.
                GameObject go = ObjectPool.Instance.Spawn(m_glint, GlintSocket.transform.position, GlintSocket.transform.rotation);

                if (go != null)
                {
                    ParticleSystem ps = go.GetComponent<ParticleSystem>();
                    if (ps != null)
                    {
                        go.transform.SetParent(transform, true);
                        ps.Play(true);
                    }
                }
            }
        }
        
        // A delayed break scheduled by OnNearbyExplosion or by a subclass.
        if (m_timeBeforeDestruction > 0)
        {
            m_timeBeforeDestruction -= Time.deltaTime;

            if (m_timeBeforeDestruction <= 0.0f)
            {
                ActivateDestruction();
            }
        }
    }

    /// <summary>
    /// Restores the unbroken look: collider on, only mesh 0 visible, stage 0, effects from the
    /// first socket again. The drop rolls and the glint state are left unchanged.
    /// </summary>
    public virtual void Reset()
    {
        m_destroyed = false;
        if (GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = true;
        }

        if (m_meshes.Count > 0)
        {
            if (m_meshes[0] != null)
            {
                m_meshes[0].SetActive(true);
            }
        }
        for (int i = 1; i < m_meshes.Count; ++i)
        {
            if (m_meshes[i] != null)
            {
                m_meshes[i].SetActive(false);
            }
        }
        // Both indexes go back to the start, so the next ActivateDestruction swaps mesh 0 for mesh
        // 1 and spawns its effect at socket 0.
        m_meshStateIndex = 0;
        m_fxSocketIndex = 0;
    }

    public enum EDestructibleType
    {
        Default,
        Antenna,
        Baloon,
        Basketball,
        BBQPit,
        Bottle,
        Can,
        Clock,
        Computer,
        Extinguisher,
        FireHydrant,
        FirstAidKit,
        IVStand,
        GasPump,
        GasCan,
        Light,
        Mailbox,
        ParkingMeter,
        PropaneTank,
        SatelliteDish,
        Scarecrow,
        Sign,
        Sprinkler,
        TrafficCone,
        Transformer,
        TrashCan,
        WaterFaucet,
        Weathervane,
        Windmill,
        Window,
        PottedPlant
    }

    // Needs to stay around for anim events on destructibles
    public void ActivateDestruction()
    {
        // With no hit, the effect and any push start from the prop itself.
        RaycastHit hit = new RaycastHit();
        hit.point = transform.position;
        ActivateDestruction(hit);
    }

    private void PlayDestructionAudio()
    {
        // Nothing plays when sound is turned off in the preferences.
        if(!AudioManager.GetPrefSoundEnabled())
        {
            return;
        }

        if(m_DestructionInfo.Count > 0)
        {
            int i = 0;
            // Low-memory devices always use the first path; other devices pick one at random, with
            // Range's upper bound exclusive.
            if(!GameData.Instance.IsLowMemoryDevice())
            {
                i = UnityEngine.Random.Range(0,m_DestructionInfo.Count);
            }
            
            
            if (i < m_DestructionInfo.Count)
            {
                DestructionInfo d = m_DestructionInfo[i];
                if (d != null)
                {
                    AudioManager.Instance.PlaySound3D(d.m_audioDestructionPath, transform.position);
                }
            }
        }
        else if (m_audioSource != null && m_audioDestruction.Count > 0)
        {
            // Fallback when no paths are set: a random clip played through the attached
            // AudioSource.
            int i = UnityEngine.Random.Range(0, m_audioDestruction.Count);
            if (m_audioDestruction[i] != null)
            {
                m_audioSource.PlayOneShot(m_audioDestruction[i]);
            }
        }
    }
    public virtual void ActivateDestruction(RaycastHit HitInfo)
    {
        // Once the prop is fully broken, further hits do nothing.
        if (m_destroyed)
        {
            return;
        }
        // Gives the released Rigidbody up to 5 seconds before Update removes it.
        m_destroyTime = 5.0f;

        // Advances one stage if the current mesh is not the last. With three meshes, the first
        // call shows mesh 1 and the second shows mesh 2 and marks the prop destroyed. With zero or
        // one mesh, the first call destroys it.
        if ((m_meshes.Count > 0) && (m_meshStateIndex >= 0) && (m_meshStateIndex < m_meshes.Count - 1))
        {
            //  disable current mesh
            if (m_meshes[m_meshStateIndex] != null)
            {
                m_meshes[m_meshStateIndex].SetActive(false);
            }

            ++m_meshStateIndex;

            //  enable next mesh
            if (m_meshes[m_meshStateIndex] != null)
            {
                m_meshes[m_meshStateIndex].SetActive(true);
            }

            if (m_meshStateIndex >= m_meshes.Count - 1)
            {
                m_destroyed = true;
            }
        }
        else
        {
            m_destroyed = true;
        }

        // A fully broken prop stops blocking hits.
        if (m_destroyed && GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = false;
        }

        if (!string.IsNullOrEmpty(m_explosionParticlePath))
        {
            if (m_fxSockets.Count > 0)
            {
                // Each call uses the next socket. Once every socket has fired, this branch plays
                // neither effect nor sound.
                if (m_fxSocketIndex < m_fxSockets.Count && m_fxSockets[m_fxSocketIndex] != null)
                {
                    GameObject go = ObjectPool.Instance.Spawn(m_explosionParticlePath, m_fxSockets[m_fxSocketIndex].transform.position, m_fxSockets[m_fxSocketIndex].transform.rotation);

                    // An attached effect follows its socket; otherwise it is detached and plays in
                    // world space.
                    if (m_attachParticles)
                    {
                        go.transform.parent = m_fxSockets[m_fxSocketIndex].transform;
                    }
                    else
                    {
                        go.transform.SetParent(null);
                    }

                    ParticleSystem ps = go.GetComponent<ParticleSystem>();
                    if (ps != null)
                    {
                        ps.Play(true);
                    }
                    ++m_fxSocketIndex;

                    // Sound is tied to spawning an effect, so a prop without
                    // m_explosionParticlePath breaks silently.
                    PlayDestructionAudio();
                }
            }
            else
            {
                // Without sockets, the effect spawns at the hit point, faces along the hit normal
                // and follows the prop.
                GameObject go = ObjectPool.Instance.Spawn(m_explosionParticlePath, HitInfo.point, Quaternion.LookRotation(HitInfo.normal));
                go.transform.parent = transform;

                ParticleSystem ps = go.GetComponent<ParticleSystem>();
                if (ps != null)
                {
                    ps.Play(true);
                }

                PlayDestructionAudio();
            }
        }

        // A prop with a Rigidbody turns its collider back on, even if it was just disabled above,
        // and is released to fall and tumble.
        if (m_rigidbody)
        {
            GetComponent<Collider>().enabled = true;
            m_rigidbody.useGravity = true;
            m_rigidbody.constraints = RigidbodyConstraints.None;

            if (m_usesPhysics)
            {
                ApplyPhysics(HitInfo);
            }
        }

        // Notifies other components on this object; no error is raised if none of them handles the
        // message.
        SendMessage("OnDestructible", SendMessageOptions.DontRequireReceiver);

        if(OnDestroy != null)
        {
            this.OnDestroy();
        }
    }

    /// <summary>
    /// Reached by SendMessage from an exploding neighbour; a prop already broken ignores it. A grenade
    /// source also reports a player damage event. The prop breaks after distance times
    /// m_delayMultiplier seconds, and a source at zero distance breaks it at once.
    /// </summary>
    private void OnNearbyExplosion(GameObject Source)
    {
        if (m_destroyed)
        {
            return;
        }

        DamageTrigger dt = Source.GetComponent<DamageTrigger>();

        bool setDamageEvent = dt.m_weaponType == EWeaponType.Grenade;
        if (setDamageEvent)
        {
            DamageInfo dinfo = new DamageInfo();
            dinfo.WeaponCategory = EWeaponCategory.Accessory;
            dinfo.AttackerType = DamageTarget.Player;
            dinfo.Attacker = Game.Instance().Player;
            dinfo.WeaponType = EWeaponType.Grenade;
            dinfo.DamageType = EEnemyDamageType.Explosion;
            dinfo.Victim = this.gameObject;
            dinfo.VictimType = DamageTarget.Destructible;

            GameEventManager.Instance.SendGameEvent(GameEventType.DamageEvent, dinfo);
        }

        // Example: a blast 10 units away with the default 0.08 gives a 0.8 second delay. A later
        // blast replaces the pending delay.
        m_timeBeforeDestruction = Vector3.Distance(Source.transform.position, transform.position) * m_delayMultiplier;

        if (m_timeBeforeDestruction <= 0.0f)
        {
            ActivateDestruction();
        }

        // The game is told right away, before the delayed break happens.
        Game.Instance().OnDestructableDestroyed(this);
    }

    /// <summary>
    /// A push breaks one stage and then applies physics whatever ForceApplied is, if the prop
    /// still has a Rigidbody.
    /// </summary>
    private void OnPush(GameObject Source)
    {
        RaycastHit temp = new RaycastHit();
        // The break point is the nearest point on the collider's bounds to the pusher.
        temp.point = GetComponent<Collider>().ClosestPointOnBounds(Source.transform.position);
        ActivateDestruction(temp);
        if (m_rigidbody)
        {
            ApplyPhysics(temp);
        }
    }

    //Apply physics to the object if a bullet hits it or it is pushed.
    public virtual void ApplyPhysics(RaycastHit HitInfo)
    {
        //Force added to position
        Vector3 PlayerForce = Vector3.forward;
        if (PlayerTransform != null)
        {
            // The force points from the player to the hit point, and its size grows with their
            // distance. With no player it is one unit forward.
            PlayerForce = HitInfo.point - PlayerTransform.position;
        }
        m_rigidbody.AddForceAtPosition(PlayerForce, HitInfo.point);

        // The explosion push uses ForceApplied as its strength, a radius of 1 and ExplosionApplied
        // as the upward modifier. It applies only while the prop still has stages left.
        if (!m_destroyed && PhysicsSettings.ExplosionApplied > 0)
        {
            m_rigidbody.AddExplosionForce(PhysicsSettings.ForceApplied, HitInfo.point, 1.0f, PhysicsSettings.ExplosionApplied);
        }
    }

}

/// <summary>
/// Per-prop physics settings: an optional Rigidbody on another object to drive, a force whose value
/// above zero turns on ApplyPhysics at break, the explosion upward modifier and a shot or push
/// behaviour choice.
/// </summary>
[Serializable]
public class DestructablePhysics
{
    public enum DestructablePhysicsBehavior
    {
        CanOnlyBeShot,
        CanOnlyBePushed,
        ShotOrPushed
    };

    public Rigidbody ExternalRigidbody;
    public float ForceApplied;
    public float ExplosionApplied;
    public DestructablePhysicsBehavior Behavior;
}
