/*
 * Drives a flamethrower weapon: the first FireWeapon call of a burst clears any fading flames,
 * ignites the flame mesh and three pooled particle systems, and starts the loop sound. Each later
 * call while the trigger is held re-aims at whatever is under the current screen position. Every
 * call sweeps a sphere along the aim line and passes the hits through ProcessHits into Hit, which
 * sends fire damage and may spawn ground fire. StopFiring stops the flames and tweens the dissolve
 * value to 1, while ClearFlames kills that tween and resets it to 0. Update refills the clip one
 * round at a time on a timer, and LateUpdate keeps the particle systems in front of the weapon.
 */
using UnityEngine;
using System.Collections.Generic;
using Rust.ObjectPooling;

public class FlameThrower : WeaponRangedBehaviour
{
    private const float CRIT_RANGE_MAX = 3.0f;
    private const float CLOSE_QUARTERS_RANGE = 1.0f;
    [SerializeField]
    [ResourcePathString]
    protected string m_shortFireVfxPath;
    [ResourcePathString]
    [SerializeField]
    protected string m_medFireVfxPath;
    [SerializeField]
    [ResourcePathString]
    protected string m_longFireVfxPath;
    [ResourcePathString]
    [SerializeField]
    protected string m_groundFireVFXPath;
    [SerializeField]
    protected AudioEventRandom m_fireSFXLoop;
    [SerializeField]
    protected AudioEventRandom m_fireSFXEnd;
    private ParticleSystem m_muzzleFireVFX;
    private ParticleSystem m_shortFireVFX;
    private ParticleSystem m_medFireVFX;
    private ParticleSystem m_longFireVFX;
    private ParticleSystem m_groundFireVFX;
    public Animator m_flameAnimator;
    public GameObject m_flames;
    public SkinnedMeshRenderer m_flamesRenderer;
    /// <summary>
    /// True between StartFlames and StopFlames or ClearFlames, and guards both so ignition and
    /// shutdown each run once per burst.
    /// </summary>
    private bool m_ignited = false;
    /// <summary>
    /// False on the first FireWeapon call of a burst, so that call uses the caller's target; true
    /// afterwards, so later calls re-aim and Update uses the slower refill interval.
    /// </summary>
    private bool m_continuousFire = false;
    private bool m_firedARound = false;
    /// <summary>
    /// Seconds left before Update may add one round to the clip.
    /// </summary>
    private float m_fillTimer = 0.0f;
    public AnimationCurve DissolveCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float m_dissolveTime = 0.5f;
    /// <summary>
    /// Tag set on the dissolve tween so KillAllTweens removes only that tween from this object.
    /// </summary>
    private static readonly int FLAME_FADE_TWEEN = 1002;

    public bool FiredARound { get { return m_firedARound; } }

    /// <summary>
    /// These overrides do nothing when called.
    /// </summary>
    public override void DrawWeapon() { }

    public override void SheathWeapon() { }

    public override void HandleEvent_CloseWeapon() { }

    public override void HandleEvent_OpenWeapon() { }

    /// <summary>
    /// Dissolve amount of the flame mesh; the getter reads only material 0, and the setter writes
    /// materials 0 and 1 so both stay in step. The fade tween in StopFlames refers to this property
    /// by its name string.
    /// </summary>
    public float FlameDissolve
    {
        get
        {
            return m_flamesRenderer.materials[0].GetFloat("_dissolve");
        }
        set
        {
            m_flamesRenderer.materials[0].SetFloat("_dissolve", value);
            m_flamesRenderer.materials[1].SetFloat("_dissolve", value);
        }
    }

    protected override void Start()
    {
        base.Start();
    }

    public void OnStartAction()
    {
        ClearFlames();
    }

    public void OnStopAction()
    {
        StopFlames();
    }

    /// <summary>
    /// Returns early without an animator or when already lit. Each particle system is fetched from
    /// the pool only the first time and reused on later ignitions; a failed spawn leaves the field
    /// null and that effect is skipped.
    /// </summary>
    private void StartFlames()
    {
        if (m_flameAnimator == null) { return; }
        if (m_ignited) { return; }
        m_flamesRenderer.enabled = true;
        m_flameAnimator.SetBool("On", true);
        m_ignited = true;

        // A point 1/6 unit above the weapon; the effects sit 1.5, 2.5 and 3.5 units ahead of it
        // along the weapon's forward.
        Vector3 muzzlePosition = transform.position + (Vector3.up / 6);

        if (m_shortFireVFX == null)
        {
            GameObject obj = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_shortFireVfxPath, muzzlePosition + transform.forward * 1.5f, transform.rotation);
            if (obj != null)
            {
                m_shortFireVFX = obj.GetComponent<ParticleSystem>();
            }
        }
        if (m_shortFireVFX != null) { m_shortFireVFX.Play(); }

        if (m_medFireVFX == null)
        {
            GameObject obj = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_medFireVfxPath, muzzlePosition + transform.forward * 2.5f, transform.rotation);
            if (obj != null)
            {
                m_medFireVFX = obj.GetComponent<ParticleSystem>();
            }
        }
        if (m_medFireVFX != null) { m_medFireVFX.Play(); }

        if (m_longFireVFX == null)
        {
            GameObject obj = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_longFireVfxPath, muzzlePosition + transform.forward * 3.5f, transform.rotation);
            if (obj != null)
            {
                m_longFireVFX = obj.GetComponent<ParticleSystem>();
            }
        }
        if (m_longFireVFX != null) { m_longFireVFX.Play(); }

        // Holds off clip refilling for two seconds after each ignition.
        m_fillTimer = 2.0f;
    }

    /// <summary>
    /// The muzzle effect and end sound run before the guards, so they play even when the flames
    /// were never lit.
    /// </summary>
    private void StopFlames()
    {
        if (m_muzzleFireVFX != null)
        {
            m_muzzleFireVFX.Stop();
        }

        if (m_fireSFXEnd != null) { m_fireSFXEnd.Play(transform); }

        if (m_flameAnimator == null) { return; }
        if (!m_ignited) { return; }
        m_ignited = false;
        m_flameAnimator.SetBool("On", false);

        Debug.Log("Stopping Flames!");

        // Eases FlameDissolve from its current value to 1 over m_dissolveTime, shaped by
        // DissolveCurve.
        Go.to(this, m_dissolveTime, new GoTweenConfig().setId(FLAME_FADE_TWEEN).setEaseCurve(DissolveCurve).floatProp("FlameDissolve", 1.0f));

        if (m_shortFireVFX != null)
        {
            m_shortFireVFX.Stop();
        }
        if (m_medFireVFX != null)
        {
            m_medFireVFX.Stop();
        }
        if (m_longFireVFX != null)
        {
            m_longFireVFX.Stop();
        }
    }

    /// <summary>
    /// The pending dissolve tween is removed before the value is reset to 0; otherwise it would
    /// keep driving the flames back toward 1. Clearing m_ignited here lets the next StartFlames
    /// proceed.
    /// </summary>
    private void ClearFlames()
    {
        if (m_flameAnimator == null)
        {
            return;
        }

        m_ignited = false;
        KillAllTweens(this, FLAME_FADE_TWEEN);
        FlameDissolve = 0.0f;
    }

    /// <summary>
    /// Points the flame mesh along the weapon and mirrors it on local X when the player's AimState
    /// is 1.
    /// </summary>
    private void SetFlameDirection()
    {
        if (m_flames != null)
        {
            m_flames.transform.forward = transform.forward;
            if (Game.Instance().Player.AimState == 1)
            {
                m_flames.transform.localScale = new Vector3(-1, 1, 1);
            } else
            {
                m_flames.transform.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    /// <summary>
    /// Refill cycle. When the timer runs out with reserve ammo and room in the clip, one round is
    /// loaded; on the next frame the timer is set again to 1.5 s while firing continuously or 0.5 s
    /// otherwise. For example, holding fire with a partly empty clip adds one round about every 1.5
    /// s.
    /// </summary>
    protected void Update()
    {
        if (m_fillTimer > 0.0f)
        {
            m_fillTimer -= Time.deltaTime;
            if (m_fillTimer <= 0.0f && RangedWeapon.ReserveAmmo > 0 && RangedWeapon.CurrentClip < RangedWeapon.ClipSize)
            {
                RangedWeapon.ForceReloadOne();
            }
        } else
        {
            //If We Still Have Ammo
            if (RangedWeapon.ReserveAmmo > 0 && RangedWeapon.CurrentClip < RangedWeapon.ClipSize)
            {
                if (m_continuousFire)
                {
                    m_fillTimer = 1.5f;
                } else
                {
                    m_fillTimer = 0.5f;
                }
            }
        }
    }

    /// <summary>
    /// Runs after movement, so the effects follow the weapon each frame; only their positions
    /// change, and their rotations stay as spawned.
    /// </summary>
    protected void LateUpdate()
    {
        Vector3 muzzlePosition = transform.position + (Vector3.up / 6);
        if (m_shortFireVFX != null)
        {
            m_shortFireVFX.transform.position = muzzlePosition + transform.forward * 1.5f;
        }
        if (m_medFireVFX != null)
        {
            m_medFireVFX.transform.position = muzzlePosition + transform.forward * 2.5f;
        }
        if (m_longFireVFX != null)
        {
            m_longFireVFX.transform.position = muzzlePosition + transform.forward * 3.5f;
        }
    }

    /// <summary>
    /// Clears the round-fired flag and any pending STOPSHOOTING trigger so an earlier stop doesn't
    /// end this burst. Without a muzzle effect path it returns after the sound.
    /// </summary>
    public override void ReadyWeaponForFire()
    {
        base.ReadyWeaponForFire();
        m_firedARound = false;

        Game.Instance().Player.Animator.ResetTrigger(PlayerAnimParameters.STOPSHOOTING);

        if (m_muzzleSfx != null)
        {
            m_muzzleSfx.Play(transform);
        }

        if (string.IsNullOrEmpty(m_muzzleVfxPath))
        {
            return;
        }

        if (m_muzzleFireVFX == null)
        {
            GameObject obj = SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_muzzleVfxPath, m_muzzleSocket.transform.position, m_muzzleSocket.transform.rotation);

            if (obj != null)
            {
                m_muzzleFireVFX = obj.GetComponent<ParticleSystem>();
            }
        }

        // The muzzle effect is stopped, cleared and deactivated before it is moved to the socket
        // and parented to the weapon, then reactivated, so each burst replays it from the start at
        // the socket.
        if (m_muzzleFireVFX != null)
        {
            m_muzzleFireVFX.Stop(true);
            m_muzzleFireVFX.Clear(true);
            m_muzzleFireVFX.gameObject.SetActive(false);
            m_muzzleFireVFX.transform.position = m_muzzleSocket.transform.position;
            m_muzzleFireVFX.transform.rotation = m_muzzleSocket.transform.rotation;
            m_muzzleFireVFX.transform.parent = transform;
            m_muzzleFireVFX.gameObject.SetActive(true);
            m_muzzleFireVFX.Play(true);
        }
    }

    public override void PlayWeaponEffects()
    {
    }

    /// <summary>
    /// Called once per shot while the trigger is held.
    /// </summary>
    public override void FireWeapon(Vector3 target)
    {
        //Only Want To Clear, and Start Particles Once
        //All Other Times, It Might Have Just Been Cancelled Out.
        if (!m_ignited)
        {
            ClearFlames();
            StartFlames();
            SetFlameDirection();
            if (m_fireSFXLoop != null) { m_fireSFXLoop.Play(null); }
        }

        //While Holding Down, We Want To Aim At The Target
        if (m_continuousFire)
        {
            Vector3 screenPos = Game.Instance().InputManager.GetCurrentScreenPosition();
            Game.Instance().Player.FindTarget(screenPos);
            // Replaces the caller's target with the player's current target transform.
            target = Game.Instance().Player.TargetTransform.position;
            SetFlameDirection();
        }

        m_continuousFire = true;
        m_firedARound = true;

        // m_shotID is read after the base call, and every hit from this sweep carries it in its
        // DamageInfo.
        base.FireWeapon(target);
        m_shotID = Game.Instance().Player.NextShotID;

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_Start, null);
        Game.Instance().Player.Animator.SetBool(PlayerAnimParameters.AUTOFIRE, true);
        PlayWeaponEffects();

        List<GameObject> ShotEnemies = new List<GameObject>();

        // The sweep starts at the owner's position but at the weapon's height, or at the weapon
        // itself when there is no owner.
        Vector3 start = (Owner != null ? Owner.Position : transform.position);
        start.y = transform.position.y;
        Vector3 unrandomized = target - start;
        Vector3 direction = unrandomized.normalized;

        // Sphere radius grows with the Accuracy value: 50 gives 50 / 100 * 2 = 1.0 unit. The sweep
        // length is the weapon's Range.
        float spreadWidth = m_RangedWeapon.Accuracy / 100.0f * 2.0f;
        DrawDebug(start, direction, spreadWidth, Color.red);
        RaycastHit[] hits = Physics.SphereCastAll(start, spreadWidth, direction, m_RangedWeapon.Attributes.Range);
        ProcessHits(hits, ref ShotEnemies);
        ShotEnemies.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End, null);
    }

    /// <summary>
    /// The animator reset and the continuous-fire and round-fired flags are cleared only when the
    /// player has an animator.
    /// </summary>
    public override void StopFiring()
    {
        StopFlames();

        if (Game.Instance().Player.Animator != null)
        {
            Game.Instance().Player.Animator.SetTrigger(PlayerAnimParameters.STOPSHOOTING);
            Game.Instance().Player.Animator.SetBool(PlayerAnimParameters.AUTOFIRE, false);
            m_continuousFire = false;
            m_firedARound = false;
        }
    }

    public override InputMessage.InputType GetInputMethod()
    {
        return InputMessage.InputType.OnPress;
    }

    /// <summary>
    /// Builds a fire-type DamageInfo for one sweep hit and returns whether something damageable was
    /// struck.
    /// </summary>
    protected override bool Hit(RaycastHit hit)
    {
        bool hitSomething = false;
        DamageInfo info = new DamageInfo();
        info.WeaponCategory = EWeaponCategory.Secondary;
        info.AttackerType = DamageTarget.Player;
        info.Attacker = Owner;
        info.WeaponType = m_RangedWeapon.WeaponType;
        info.WeaponDesc = m_RangedWeaponDesc;
        info.DamageType = EEnemyDamageType.Fire;
        info.Dismembered = false;
        info.ShotID = m_shotID;

        // Destructibles are broken and a DamageEvent is sent even when no Destructible component
        // is found, but then Victim stays unset and the hit doesn't count.
        if (hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
        {
            Destruct(hit.collider.gameObject, hit);
            info.VictimType = DamageTarget.Destructible;
            Destructible destructible = hit.collider.gameObject.GetComponent<Destructible>();
            if (destructible != null)
            {
                info.Victim = destructible.gameObject;
                hitSomething = true;
            }
            SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, info);
        } else if (hit.collider.gameObject.tag == (HEAD_TAG) || hit.collider.gameObject.tag == (BODY_TAG) || hit.collider.gameObject.tag == (LEGS_TAG) || hit.collider.gameObject.tag == (ENEMY_TAG) || hit.collider.gameObject.tag == (NPC_TAG))
        {
            // VictimType is set only for enemy or NPC controllers. Victim is the struck collider's
            // object, such as a head collider, not the actor root.
            IActor actor = hit.collider.gameObject.GetComponentInParent<IActor>();
            if (actor != null)
            {
                if (actor is Controller_Enemy)
                {
                    info.VictimType = DamageTarget.Zombie;
                } else if (actor is Controller_NPC)
                {
                    info.VictimType = DamageTarget.Civilian;
                }
            }
            info.Victim = hit.collider.gameObject;
            hitSomething = true;

            InflictDamage(info);
        }

        // Ground fire needs a counted hit, a device that is not low-memory, a spine pitch under 5
        // and a configured path.
        if (hitSomething && !SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice() && 
            Game.Instance().Player.SpinePitchAmount < 5.0f && !string.IsNullOrEmpty(m_groundFireVFXPath))
        {
            // Placed under the hit object's transform at height 0.05, not at the ray's hit point.
            Vector3 pos = hit.collider.gameObject.transform.position;
            pos.y = 0.05f;
            SingletonMonoBehaviour<ObjectPool>.Instance.Spawn(m_groundFireVFXPath, pos, Quaternion.identity);
        }

        return hitSomething;
    }

    /// <summary>
    /// Removes only the tweens on Target whose id matches ID, so other tweens on this object keep
    /// running.
    /// </summary>
    private void KillAllTweens(Object Target, int ID)
    {
        List<GoTween> Tweens = Go.tweensWithTarget(Target, false);
        foreach (GoTween tween in Tweens)
        {
            if (tween.id == ID)
            {
                Go.removeTween(tween);
            }
        }
    }

    /// <summary>
    /// Draws the sweep for two seconds: a red segment of 3 * Accuracy / 100 units (1.5 for Accuracy
    /// 50), green out to Range, and four white lines offset by the radius along the world X and Y
    /// axes.
    /// </summary>
    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
        Vector3 mid = start + direction * 3.0f * m_RangedWeapon.Accuracy / 100.0f;
        Vector3 end = start + direction * m_RangedWeapon.Attributes.Range;
        Debug.DrawLine(start, mid, color, 2.0f);
        Debug.DrawLine(mid, end, Color.green, 2.0f);

        Vector3 offset = new Vector3(0.0f, radius, 0.0f);
        Debug.DrawLine(start + offset, end + offset, Color.white, 2.0f);
        offset = new Vector3(0.0f, -radius, 0.0f);
        Debug.DrawLine(start + offset, end + offset, Color.white, 2.0f);
        offset = new Vector3(radius, 0.0f, 0.0f);
        Debug.DrawLine(start + offset, end + offset, Color.white, 2.0f);
        offset = new Vector3(-radius, 0.0f, 0.0f);
        Debug.DrawLine(start + offset, end + offset, Color.white, 2.0f);
    }
}
