/*
 * Fires a sphere cast from the owner toward a target and passes the hits to ProcessHits, then
 * leaves a visible arrow attached to a bone of whichever character is struck. Hit sorts each
 * collider by tag into destructible or character damage, and InflictDamage picks the bone the
 * arrow sticks to. Arrow objects are made ahead of time by CreateArrow, either queued with the
 * deferred initialization manager or built at once; FireArrow builds one on demand if the queued
 * one is not ready, then queues the next. RewardRangedPerk and FireWeapon share the explosive
 * round count and flag, and the animator bools Aim, Shoot and Reload follow aim, release and
 * reload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Rust;
using Rust.ObjectPooling;

public class Bow : WeaponRangedBehaviour, IDeferrable
{
	/// <summary>
	/// Used only by DrawDebug, scaled by accuracy: at accuracy 50 the red crit segment ends 6 * 0.5
	/// = 3 units from the start.
	/// </summary>
	private const float CRIT_RANGE_MAX = 6.0f;
	private const float CLOSE_QUARTERS_RANGE = 1.0f;
	
	/// <summary>
	/// Index 4 is "Head", used for headshots and criticals; other hits pick any of the 15 bones at
	/// random.
	/// </summary>
	private static string[] m_boneList = new string[] { "Spine01", "Spine02", "Spine03", "Neck", "Head", "L_Clav", "L_Arm", "L_Forearm", "R_Clav", "R_Arm", "R_Forearm", "L_Thigh", "L_Knee", "R_Thigh", "R_Knee" };

    public GameObject m_arrowPrefab;

    public Renderer m_arrowInHand;
    public Destructible_Explosion m_arrowExplosion;
    [SerializeField, ResourcePathString]
    protected string m_groundFireVFXPath;

    /// <summary>
    /// Explosive shots still to be spent; ExplosiveRound is the flag actually copied into each
    /// shot's damage.
    /// </summary>
    public int ExplosiveRounds;
    private bool ExplosiveRound;
	private bool m_bowPulled;
	/// <summary>
	/// Next arrow to leave in a victim, kept hidden under the bow until FireArrow attaches it.
	/// </summary>
	private GameObject m_instantiatedArrow;
	private Animator m_bowAnimator;

	#region WeaponRangedBehaviour

    public override void DrawWeapon() 
	{
        Debug.Log("DrawWeapon");
	}

	public override void SheathWeapon() 
	{
        Debug.Log ("SheathWeapon");
    }

    #region Unity Functions

	protected override void Start()
	{
		base.Start();
		
		m_bowAnimator = GetComponentInChildren<Animator>();
		
		m_bowPulled = true;
		
		m_bowAnimator.SetBool("Aim", true);
		m_bowAnimator.SetBool("Shoot", false);

		// Moves the show arrow onto the player's "L_Weapon" transform and zeroes its local pose so
		// it sits at that bone.
		m_arrowInHand.transform.parent = FindTransformByName(Game.Instance().Player.GetTransform(), "L_Weapon");
        m_arrowInHand.transform.localPosition = Vector3.zero;
        m_arrowInHand.transform.localRotation = Quaternion.identity;

        m_arrowInHand.enabled = true;

		CreateArrow();
	}

    public override void OnEnable()
    {
        base.OnEnable();
    }

    public override void OnDisable()
    {
        base.OnDisable();
        m_arrowInHand.enabled = false;
    }

    #endregion

	protected void CreateArrow()
	{
		// Object pooling instantiation supported.
		if((DeferredInitializationManager.Instance != null))
		{		
			// Creation happens later, so m_instantiatedArrow can still be null when a shot lands;
			// FireArrow covers that case.
			DeferredInitializationManager.Instance.EnqueueDeferrable(this);
		}
		else
		{
			OnDeferredInitialize();
		}
	}

	protected void FireArrow(Transform AttackPoint)
	{
		// Object pooling checking to ensure the arrow has been created.
		if(m_instantiatedArrow == null)
		{
			OnDeferredInitialize();
		}

		Transform attachTransform = m_instantiatedArrow.transform;
		// Direction runs from the bow to the bone, so the stuck arrow points along the line it
		// came in on.
		Vector3 arrowDirection = AttackPoint.position - m_transform.position;

		attachTransform.parent = AttackPoint;
		attachTransform.localPosition = Vector3.zero;

		// World rotation is set after parenting so the new parent's rotation does not change it.
		attachTransform.rotation = Quaternion.LookRotation(arrowDirection);

		m_instantiatedArrow.SetActive(true);

		// The fired arrow stays on the victim, so a fresh one is prepared for the next hit.
		CreateArrow();
	}
	
	public override void FireWeapon(Vector3 target)
	{
		base.FireWeapon(target);

        // After the perk sets 3, shots one to three count down to 0 with the flag still true; the
        // fourth shot finds 0 and clears the flag.
        if (ExplosiveRounds > 0)
        {
            ExplosiveRounds -= 1;
        }
        else
        {
            ExplosiveRound = false;
        }



		// Only the first shot after aiming switches the animator; later shots skip it until
		// AimWeapon pulls the bow again.
		if(m_bowPulled)
		{
			m_bowPulled = false;
			
			m_bowAnimator.SetBool("Aim", false);
			m_bowAnimator.SetBool("Shoot", true);

			// Hide the arrow loaded in the bow after reload the arrow in hand is for show
			m_arrowInHand.enabled = false;
		}

		List<GameObject> ignoredGameObject = new List<GameObject>();

		Vector3 start = Owner != null ? Owner.Position : transform.position;

		// Keeps the cast level at the bow's height while starting from the owner's position.
		start.y = transform.position.y; // Ignore height of player

        Vector3 direction = target - start;
        Vector3 directionNormalized = direction.normalized;

		// Accuracy widens the cast: accuracy 80 gives a radius of 0.8 * 0.25 = 0.2.
		float radius = (m_RangedWeapon.Accuracy / 100f) * 0.25f;

        this.modifiedRange = m_RangedWeapon.Attributes.Range;

        // Only a runner player without a locked Z position gets the extra range.
        if (Owner != null && Owner.IsPlayer && Owner is Controller_Runner && !(Owner as Controller_Runner).m_lockPositionZ)
        {
            modifiedRange += 2;
        }

        DrawDebug(start, directionNormalized, radius, Color.red);

        // Every collider within modifiedRange along the path is returned, in no guaranteed order.
        RaycastHit[] hits = Physics.SphereCastAll(start, radius, directionNormalized, this.modifiedRange);

		ProcessHits(hits, ref ignoredGameObject);

		ignoredGameObject.Clear();

        SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.PlayerShot_End, null);
	
	}
	
	public override void AimWeapon ()
	{
		base.AimWeapon ();	

		m_bowPulled = true;
		
		m_bowAnimator.SetBool("Aim", true);
		m_bowAnimator.SetBool("Shoot", false);
	}

	public override void HandleEvent_OpenWeapon()
	{
		// Does nothing before Start has found the animator.
		if(m_bowAnimator != null)
		{
			m_bowAnimator.SetBool("Reload", true);
		}
	}

	public override void HandleEvent_CloseWeapon()
	{
		if(m_bowAnimator != null)
		{
			// Shows the arrow in hand again and returns the animator to the aimed state.
			m_arrowInHand.enabled = true;
			m_bowAnimator.SetBool("Aim", true);
			m_bowAnimator.SetBool("Shoot", false);
			m_bowAnimator.SetBool("Reload", false);
		}
	}
	
	protected override DamageInfo GetDamageInfo() 
	{
		DamageInfo damageInfo = new DamageInfo
		{	
			WeaponCategory	= EWeaponCategory.Secondary,
			AttackerType	= DamageTarget.Player,
			Attacker		= Owner,
			WeaponType		= m_RangedWeapon.WeaponType,
			WeaponDesc		= m_RangedWeaponDesc,
			DamageType    	= EEnemyDamageType.Basic,
			Dismembered     = false,
			ShotID			= m_shotID,
			AltFire			= ExplosiveRound
		};
		
		return damageInfo;
    }

	protected override bool Hit(RaycastHit hit)
	{
		// Returning true tells the caller the arrow stops here; destructibles only stop it when
		// StopsBullet is set.
		bool stopShot = false;
		DamageInfo damageInfo = GetDamageInfo();
		
		if(hit.collider.gameObject.tag == DESTRUCTABLE_TAG)
		{
			Destruct(hit.collider.gameObject, hit);
				
			damageInfo.VictimType = DamageTarget.Destructible;
				
			Destructible destructible = hit.collider.gameObject.GetComponent<Destructible>();
				
			if(destructible != null)
			{
				damageInfo.Victim = destructible.gameObject;
					
				if(destructible.StopsBullet)
				{
					stopShot = true;
				}
			}
				
			// The damage event is sent even without a Destructible component, in which case Victim
			// stays unset.
			SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent(GameEventType.DamageEvent, damageInfo);
		}
		else if(	hit.collider.gameObject.tag == HEAD_TAG ||
				hit.collider.gameObject.tag == BODY_TAG ||
				hit.collider.gameObject.tag == LEGS_TAG ||
				hit.collider.gameObject.tag == ENEMY_TAG ||
				hit.collider.gameObject.tag == NPC_TAG )
		{	
			// Attack Zombies
			IActor actor = hit.collider.gameObject.GetComponentInParent<IActor>();
			if(actor != null)
			{
				if(actor is Controller_Enemy)
				{
					damageInfo.VictimType = DamageTarget.Zombie;
				}
				else if(actor is Controller_NPC)
				{
					damageInfo.VictimType = DamageTarget.Civilian;

					// A civilian is skipped, with no damage and the shot allowed on, when the
					// mission tracker's shot ID equals this shot's.
					if(SingletonMonoBehaviour<MissionTracker>.Instance.GetListShotID() == damageInfo.ShotID)
					{
						Debug.Log("Do not hit NPC if the shot has already hit a zombie");
						return false;
					}
				}
			}

            damageInfo.Victim = hit.collider.gameObject;
			
			// Apply Critical Multiplier / Dismemberment
			if(	damageInfo.VictimType == DamageTarget.Zombie &&
				(actor as Controller_Enemy).IsOnGround() )
			{
				damageInfo.DamageType     = EEnemyDamageType.Critical;
				damageInfo.Dismembered    = true;
			}
			
			// Apply damage descriptor
			if(hit.collider.gameObject.tag == HEAD_TAG)
			{
				damageInfo.DamageType = EEnemyDamageType.Headshot;
			}
			else if(hit.collider.gameObject.tag == BODY_TAG)
			{
				damageInfo.DamageType = EEnemyDamageType.Heavy;
			}
			else if(hit.collider.gameObject.tag == LEGS_TAG)
			{
				// Leg hits pick Basic or BasicAlt with equal odds.
				if(UnityEngine.Random.value < 0.5f)
				{
					damageInfo.DamageType = EEnemyDamageType.Basic;			
				}
				else
				{
					damageInfo.DamageType = EEnemyDamageType.BasicAlt;
				}
			}
			else if(hit.collider.gameObject.tag == ENEMY_TAG || hit.collider.gameObject.tag == NPC_TAG)
			{
				if(hit.collider.gameObject.tag == ENEMY_TAG)
				{
					Debug.Log("Why did we hit ENEMY_TAG and not some other collider!?");
				}
			}
			
			// Any character hit ends the shot, unlike destructibles.
			stopShot = true;
			InflictDamage(damageInfo);
		}
		
		return stopShot;
	}

	protected override void InflictDamage(DamageInfo damageInfo)
	{
		Transform dropPoint = null;
		
		// Headshots and criticals do special dismemberment
		if(damageInfo.DamageType == EEnemyDamageType.Headshot || damageInfo.DamageType == EEnemyDamageType.Critical)
		{
			GameObject	victim = damageInfo.Victim;
			IActor		actor = victim.gameObject.GetComponentInParent(typeof(IActor)) as IActor;
			// Headshots and criticals always pin the arrow to the head bone.
			string		bone = m_boneList[4];
			
			dropPoint = FindTransformByName(actor.GameObject.transform, bone);
	
			FireArrow(dropPoint);
		}
		else	
		{
			GameObject	victim = damageInfo.Victim;
			IActor		actor = victim.gameObject.GetComponentInParent(typeof(IActor)) as IActor;
			// The int overload excludes the upper bound, so indices 0 to 14 are possible.
			string		bone = m_boneList[(int)UnityEngine.Random.Range(0, m_boneList.Length)];
	
			dropPoint = FindTransformByName(actor.GameObject.transform, bone);
	
			FireArrow(dropPoint);
		}

        if (ExplosiveRound)
        {
            Destructible_Explosion arrow = (Destructible_Explosion)Instantiate(m_arrowExplosion);
            arrow.transform.position = dropPoint.position;
            arrow.ActivateDestruction();

            Vector3 pos = arrow.transform.position;
            // Puts the ground fire at a fixed height under the explosion point.
            pos.y = 0.05f;
            SingletonMonoBehaviour<Rust.ObjectPooling.ObjectPool>.Instance.Spawn(m_groundFireVFXPath, pos, Quaternion.identity);
        }

		base.InflictDamage(damageInfo);
	}

    protected override void RewardRangedPerk(WeaponRangedPerkDesc rangedPerk, Transform rewardTransform)
    {
        Debug.Log("Bow Perk: Explosive Round");
        // Three shots, counted down in FireWeapon.
        ExplosiveRounds = 3;
        ExplosiveRound = true;
        base.RewardRangedPerk(rangedPerk, rewardTransform);
    }
	
	#endregion
	
    #region Main		
	
	private Transform FindTransformByName(Transform parent,string name)
	{
		if(parent == null) return null;
		
		if(parent.name == name)
		{
			return parent;
		}
		
		// Searches inactive children too, and returns the first match in hierarchy order, or null
		// if none.
		foreach(Transform child in parent.GetComponentsInChildren(typeof(Transform), true))
		{
			if(child.name == name)
			{
				return child;
			}
		}
		
		return null;
	}

	// Object pooling support
	public void OnDeferredInitialize(int cmd = 0)
	{
		m_instantiatedArrow = (GameObject)Instantiate(m_arrowPrefab);
		m_instantiatedArrow.SetActive(false);
		
		m_instantiatedArrow.transform.parent = m_transform;
		
		m_instantiatedArrow.transform.localPosition = Vector3.zero;
		m_instantiatedArrow.transform.localRotation = Quaternion.identity;
		m_instantiatedArrow.AddComponent<AttachingProjectile>();
	}
    #endregion
    protected override void DrawDebug(Vector3 start, Vector3 direction, float radius, Color color)
    {
        // Red runs to the crit point and green from there to the full range, both shown for 2
        // seconds.
        Vector3 critPoint = start + direction * CRIT_RANGE_MAX * (m_RangedWeapon.Accuracy / 100f);
        Vector3 end = start + direction * this.modifiedRange;

        Debug.DrawLine(start, critPoint, color, 2f);

        Debug.DrawLine(critPoint, end, Color.green, 2f);

        // Four white lines offset by the radius along world up, down and sideways outline the
        // cast.
        Vector3 up = new Vector3(0f, radius, 0f);
        Debug.DrawLine(start + up, end + up, Color.white, 2f);
        up = new Vector3(0f, -radius, 0f);

        Debug.DrawLine(start + up, end + up, Color.white, 2f);

        Vector3 side = new Vector3(radius, 0f, 0f);
        Debug.DrawLine(start + side, end + side, Color.white, 2f);
        side = new Vector3(-radius, 0f, 0f);

        Debug.DrawLine(start + side, end + side, Color.white, 2f);
    }
}
