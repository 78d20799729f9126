/*
 * Abstract base for ranged weapon behaviours. It caches the ranged desc and weapon in Start, adds
 * the player skin's accuracy bonus when a game starts, and tags each shot with an ID reserved
 * before firing. ProcessHits turns raw raycast hits into distinct targets, nearest first and up to
 * the piercing limit. It hands each target to the subclass's Hit, which typically builds a
 * DamageInfo and calls InflictDamage or Destruct. Reload visuals are driven by animation events:
 * handlers subscribed in OnEnable and removed in OnDisable hide, show, spawn and eject ammo drum
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class WeaponRangedBehaviour : WeaponBehaviour 
{	
	/// <summary>
	/// ProcessHits only considers colliders whose tag equals one of these six strings. Any other
	/// collider in a raycast is ignored.
	/// </summary>
	public const string DESTRUCTABLE_TAG = "Destructible";
	public const string HEAD_TAG 		 = "ColliderHead";
	public const string BODY_TAG 		 = "ColliderBody";
	public const string LEGS_TAG 		 = "ColliderLegs";
	public const string ENEMY_TAG        = "Enemy";
	public const string NPC_TAG        	 = "NPC";

	protected Transform 			m_transform;
	/// <summary>
	/// These stay null until Start runs, and also if Desc or Weapon are not ranged types. Methods
	/// that read them assume Start has completed.
	/// </summary>
	protected WeaponRangedDesc 		m_RangedWeaponDesc;
	protected WeaponRanged 			m_RangedWeapon;

	/// <summary>
	/// InGunAmmoDrum is hidden in OpenWeapon and shown in CloseWeapon. EjectAmmoDrum is the prefab
	/// spawned and thrown in DropAmmoDrum. InHandAmmoDrum is the prefab placed on the hand bone.
	/// </summary>
	public GameObject InGunAmmoDrum;
	public GameObject EjectAmmoDrum;
	public GameObject InHandAmmoDrum;
    /// <summary>
    /// When true, the ejected drum spawns at InGunAmmoDrum's pose, so InGunAmmoDrum must then be
    /// assigned.
    /// </summary>
    public bool EjectFromGun = true;
    /// <summary>
    /// Created on the first OpenWeapon and reused afterwards by toggling active, so at most one
    /// instance exists per behaviour.
    /// </summary>
    private GameObject InHandAmmoDrumInst;

	/// <summary>
	/// Reserved in ReadyWeaponForFire and copied into every DamageInfo, so all hits from one shot
	/// share an ID.
	/// </summary>
	protected int					m_shotID;
    protected float                 modifiedRange;
	
	
	
	// Properties
	
	public WeaponRanged RangedWeapon
	{
		// Casts on every read, so it follows the current Weapon, unlike the m_RangedWeapon cached
		// at Start.
		get { return Weapon as WeaponRanged; }
	}
	
	
	
	// Methods - lifecycle
	
	protected override void Start()
	{
		base.Start();

		m_RangedWeaponDesc 				= Desc as WeaponRangedDesc;
		m_RangedWeapon	 				= Weapon as WeaponRanged;
		m_transform						= transform;
	}
	
    public override void OnWeaponGameStart()
    {
        base.OnWeaponGameStart();
        // The cast drops any fraction (2.7 adds 2), and the bonus accumulates each time this runs.
        RangedWeapon.AccuracyBonus += (int)Game.Instance().Player.CurrentSkin.Attributes.AccuracyBonus;
    }

	// Methods - Fire

	public override void ReadyWeaponForFire()
	{
		m_shotID 						= Game.Instance().Player.NextShotID;
	}

	public override void FireWeapon(Vector3 target)
	{
        // The game is told of the shot before effects play and before the base firing logic runs.
        Game.Instance().OnWeaponFire(m_RangedWeapon);
		PlayWeaponEffects();
		
		base.FireWeapon(target);
	}
	
	/// <summary>
	/// objectsHit is appended to and may arrive non-empty. Existing entries count toward the
	/// piercing limit and are never hit again.
	/// </summary>
	protected virtual void ProcessHits(RaycastHit[] hits, ref List<GameObject> objectsHit)
	{
		List<RaycastHit> sortedHits = new List<RaycastHit>();
		List<IActor> headActors = new List<IActor>();
		GameObject hitObject = null;
        for (int i = 0; i < hits.Length; ++i)
        {			
			hitObject = hits[i].collider.gameObject;
			// Colliders on inactive objects are skipped.
			if(hitObject != null && hitObject.activeSelf)
			{
				if( hitObject.tag == DESTRUCTABLE_TAG || hitObject.tag == HEAD_TAG || hitObject.tag == BODY_TAG || hitObject.tag == LEGS_TAG || hitObject.tag == ENEMY_TAG || hitObject.tag == NPC_TAG)
				{
					// Distance is measured from this behaviour's transform, not from the ray
					// origin.
					float dist = Vector3.Distance(hits[i].point, transform.position);
					if (sortedHits.Count == 0)
					{
						sortedHits.Add (hits[i]);
					}
					else
					{
						bool addedHit = false;
						// Insertion sort: the hit goes before the first farther one, and ties go
						// after existing entries. For example, distances [2,5] with a new hit at 3
						// become [2,3,5].
						for(int j = 0; j < sortedHits.Count; j++)
						{
							float dist2 = Vector3.Distance(sortedHits[j].point, transform.position);
							if(dist < dist2)
							{
								sortedHits.Insert(j, hits[i]);
								addedHit = true;
								break;
							}
						}
						if(!addedHit)
							sortedHits.Add (hits[i]);
					}
					// Records actors hit in the head so their body and leg hits can be dropped
					// below.
					if(hitObject.tag == HEAD_TAG)
					{
						IActor actor = hitObject.GetComponentInParent<IActor>();
						if(actor != null)
							headActors.Add (actor);
					}
				}
			}
        }
		for(int k = 0; k < sortedHits.Count; k++)
		{
			// The loop stops once the count exceeds Piercing. Piercing 0 allows one target and
			// Piercing 2 allows three.
			if(objectsHit.Count > 0 && objectsHit.Count > m_RangedWeapon.Attributes.Piercing)
				break;
			hitObject = sortedHits[k].collider.gameObject;
			if(hitObject != null)
			{
				IActor actor = hitObject.GetComponentInParent<IActor>();
				if(actor != null)
				{
					// When the same actor was also hit in the head, its non-head colliders are
					// skipped so the head hit is the one resolved. Otherwise the collider is
					// replaced by the actor's root object, so each actor counts once.
					if(headActors.Contains(actor) && hitObject.tag != HEAD_TAG)
						continue;
					else
						hitObject = actor.GameObject;
				}
				if(!objectsHit.Contains(hitObject))
				{
					// Only hits that Hit accepts are recorded, so rejected hits use none of the
					// piercing allowance.
					if(Hit(sortedHits[k]))
						objectsHit.Add(hitObject);
				}
			}
		}
        // Runs once per call whenever the list is non-empty, including entries supplied by the
        // caller.
        if (objectsHit.Count > 0)
        {
            Game.Instance().OnWeaponHit(m_RangedWeapon);
        }
	}

    /// <summary>
    /// The base version accepts nothing, so ProcessHits records no targets unless a subclass
    /// overrides this.
    /// </summary>
    protected virtual bool Hit(RaycastHit hit)
    {
        return false;
    }
	
	/// <summary>
	/// Any slot other than PrimaryWeapon maps to Secondary. Victim and DamageAmount are left for
	/// the caller and for InflictDamage to fill in.
	/// </summary>
	protected virtual DamageInfo GetDamageInfo()
	{
		return new DamageInfo
		{
			WeaponCategory	= (m_RangedWeapon.EquipmentSlot == EEquipmentSlot.PrimaryWeapon ? EWeaponCategory.Primary:EWeaponCategory.Secondary),
			AttackerType 	= DamageTarget.Player,
			Attacker 		= Owner,
			WeaponType 		= m_RangedWeapon.WeaponType,
			WeaponDesc 		= m_RangedWeaponDesc,
			DamageType 		= EEnemyDamageType.Basic,
			Dismembered 	= false,
			ShotID			= m_shotID
		};
	}
	
	protected virtual void InflictDamage(DamageInfo damageInfo)
	{
		int stoppingPower = m_RangedWeapon.Attributes.StoppingPower;

		damageInfo.WeaponDesc = m_RangedWeaponDesc;
	
		// The weapon's StoppingPower is passed by ref so the game can change it, and the result
		// becomes the damage amount.
		Game.Instance ().OnPlayerDamage (ref stoppingPower, null);

		damageInfo.DamageAmount = stoppingPower;

		// damageInfo.Victim must be set before this call, because the actor is looked up from it.
		IActor actor = damageInfo.Victim.GetComponentInParent (typeof(IActor)) as IActor; 
		
		if (actor != null) 
		{
            // Non-player actors take damage, and player actors take damage only when they are a
            // Pawn.
            if (!actor.IsPlayer || actor is Pawn)
                actor.TakeDamage(ref damageInfo);
		}

		// Critical variants and Fire trigger headshot slow motion even when no actor was found.
		if(damageInfo.DamageType == EEnemyDamageType.Critical ||
			damageInfo.DamageType == EEnemyDamageType.CriticalHeavy ||
			damageInfo.DamageType == EEnemyDamageType.CriticalShotgun ||
			damageInfo.DamageType == EEnemyDamageType.Fire)
			Game.Instance().Player.SlomoManager.Slomo(ESlomoType.Headshot);

		if(damageInfo.DamageType == EEnemyDamageType.Fire && actor != null)
		{
			actor.TakeStatusEffect(EStatusEffect.Fire);
			// Setting the source attributes later fire damage to this weapon's owner and weapon
			// type.
			StatusEffect_Fire fireEffect = actor.GameObject.GetComponent<StatusEffect_Fire>();
			if(fireEffect != null)
				fireEffect.SetSource(Owner, m_RangedWeapon.WeaponType, m_RangedWeaponDesc);
		}

		// Sent last, so listeners see damageInfo after TakeDamage may have changed it through ref.
		SingletonMonoBehaviour<GameEventManager>.Instance.SendGameEvent (GameEventType.DamageEvent, damageInfo);
	}

	protected virtual void Destruct(GameObject touchedObject, RaycastHit hit)
	{
		// Objects without a Destructible component are ignored.
		Destructible destructable = touchedObject.GetComponent <Destructible>();
		
		if(destructable != null)
		{
			destructable.ActivateDestruction(hit);
			Game.Instance().OnDestructableDestroyed(destructable);
		}
	}

    public override void OnEnable()
    {
        base.OnEnable();
        // If AnimEventManager is missing at enable time, nothing is subscribed and the reload
        // visuals never run for this enable cycle.
        if (Game.Instance() != null && Game.Instance().AnimEventManager != null)
        {
            Game.Instance().AnimEventManager.DropAmmoDrum += DropAmmoDrum;
            Game.Instance().AnimEventManager.OpenWeapon += OpenWeapon;
            Game.Instance().AnimEventManager.CloseWeapon += CloseWeapon;
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        if (Game.Instance() != null && Game.Instance().AnimEventManager != null)
        {
            Game.Instance().AnimEventManager.DropAmmoDrum -= DropAmmoDrum;
            Game.Instance().AnimEventManager.OpenWeapon -= OpenWeapon;
            Game.Instance().AnimEventManager.CloseWeapon -= CloseWeapon;
        }
    }

    protected virtual void OpenWeapon()
    {
        // An interrupted reload leaves both drums as they are.
        if (!Game.Instance().Player.ReloadInterrupted)
        {
            if (InGunAmmoDrum)
            {
                InGunAmmoDrum.SetActive(false);
            }

            // Low-memory devices skip the in-hand drum, but the in-gun drum is still hidden.
            if (InHandAmmoDrum && !SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice())
            {
                if (InHandAmmoDrumInst == null)
                {
                    InHandAmmoDrumInst = GameObject.Instantiate(InHandAmmoDrum) as GameObject;
                    // The bone name comes from Weapon.RightHanded: true looks for L_Weapon, false
                    // for R_Weapon.
                    string rootName = Weapon.RightHanded ? "L_Weapon" : "R_Weapon";
                    ICharacter character = (Owner.GameObject.GetComponent(typeof(ICharacter)) as ICharacter);
                    Transform rootTransform = FindTransformByName(character.GetTransform(), rootName);
                    if (rootTransform != null)
                    {
                        InHandAmmoDrumInst.transform.position = rootTransform.position;
                        InHandAmmoDrumInst.transform.rotation = rootTransform.rotation;
                        InHandAmmoDrumInst.transform.parent = rootTransform;
                    }
                    else
                    {
                        // If the bone is missing, the instance stays unparented at its prefab pose
                        // and is still reused on later reloads.
                        Debug.LogError("ERROR Weapon::Initialize Unable to find GameObject '" + rootName + "'.");
                    }
                }
                else
                {
                    InHandAmmoDrumInst.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Unlike OpenWeapon, this ignores ReloadInterrupted, so the in-gun drum is always restored and
    /// the hand drum always hidden.
    /// </summary>
    public virtual void CloseWeapon()
    {
        if (InGunAmmoDrum)
        {
            InGunAmmoDrum.SetActive(true);
        }

        if (InHandAmmoDrumInst)
        {
            InHandAmmoDrumInst.SetActive(false);
        }
    }
	// Methods - Animation event message recievers
	protected virtual void DropAmmoDrum()
	{
        // No drum is thrown on low-memory devices or when the reload was interrupted.
        if (!SingletonMonoBehaviour<GameData>.Instance.IsLowMemoryDevice() && !Game.Instance().Player.ReloadInterrupted)
        {
            if (EjectAmmoDrum)
            {
                GameObject newAmmoClip = GameObject.Instantiate(EjectAmmoDrum) as GameObject;
                if (EjectFromGun)
                {
                    newAmmoClip.transform.position = InGunAmmoDrum.transform.position;
                    newAmmoClip.transform.rotation = InGunAmmoDrum.transform.rotation;
                }
                else if (InHandAmmoDrumInst)
                {
                    newAmmoClip.transform.position = InHandAmmoDrumInst.transform.position;
                    newAmmoClip.transform.rotation = InHandAmmoDrumInst.transform.rotation;
                    InHandAmmoDrumInst.SetActive(false);
                }
                else
                {
                    newAmmoClip.transform.position = this.gameObject.transform.position;
                    newAmmoClip.transform.rotation = this.gameObject.transform.rotation;
                }
                // EjectAmmoDrum must carry a Rigidbody. It is made dynamic and given an instant
                // world-space velocity of (2, -0.2, -0.2), then destroyed after 3 seconds.
                newAmmoClip.GetComponent<Rigidbody>().useGravity = true;
                newAmmoClip.GetComponent<Rigidbody>().isKinematic = false;
                newAmmoClip.GetComponent<Rigidbody>().AddForce(new Vector3(2.0f, -0.2f, -0.2f), ForceMode.VelocityChange);
                Destroy(newAmmoClip, 3.0f);
            }
        }
	}
	
	
	// Methods - Helpers
	
	private Transform FindTransformByName(Transform parent, string name)
	{
		if (parent == null)
		{
            return null;
		}
		
		if (parent.name == name)
		{
      		return parent;
		}
		
		// The search includes inactive objects, and this list also contains parent itself. The
		// first name match in hierarchy order wins.
		Component[] childTransforms = parent.GetComponentsInChildren(typeof(Transform), true);
		foreach (Transform childTransform in childTransforms)
		{
			if (childTransform.name == name)
			{
				return childTransform;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Empty hook that subclasses may override to visualise a cast.
	/// </summary>
	protected virtual void DrawDebug(Vector3 start, Vector3 direction, float radius, Color lineColor)
	{

	}
}
