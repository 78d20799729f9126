/*
 * Base class for equippable weapons: it reads its settings from a WeaponDesc and manages the
 * weapon models spawned on the owner's skeleton. OnEquipped loads the drawn prefab, plus a second
 * one when dual wielding, and parents it to a bone found by name. It then links any
 * WeaponBehaviour back to this weapon and leaves the weapon sheathed. SheathWeapon and DrawWeapon
 * then toggle the drawn and sheathed objects, and OnUnequipped destroys the drawn ones. Initialize
 * must run before OnEquipped, since it sets the NPC flag that bone selection uses.
 */
using UnityEngine;

public abstract class Weapon : Item
{
    #region VARIABLES
    public const string L_SHEATHED_WEAPON_BONE = "Left Handed Sheathed";
    public const string R_SHEATHED_WEAPON_BONE = "Right Handed Sheathed";
    public const string M_SHEATHED_WEAPON_BONE = "Melee Sheathed";

    /// <summary>
    /// Names of the hand bones that drawn weapon models are parented to, chosen by RightHanded.
    /// </summary>
    public const string R_DRAWN_WEAPON_BONE = "R_Weapon";
    public const string L_DRAWN_WEAPON_BONE = "L_Weapon";

    protected GameObject m_drawnWeapon;
    protected GameObject m_drawnWeaponDual;
    protected GameObject m_sheathedWeapon;
    protected GameObject m_sheathedWeaponDual;
    protected WeaponBehaviour m_weaponBehaviour;
    protected bool m_isNPCWeapon;
    #endregion

    #region CONSTRUCTOR
    protected Weapon()
    {
    }
    #endregion

    #region PROPERTIES
    /// <summary>
    /// All descriptor-based properties cast Desc to WeaponDesc, so Desc must be a WeaponDesc or
    /// they throw InvalidCastException.
    /// </summary>
    public int LowerLayerIndex
    {
        get { return ((WeaponDesc)Desc).LowerLayerIndex; }
    }

    public int UpperLayerIndex
    {
        get { return ((WeaponDesc)Desc).UpperLayerIndex; }
    }

    public string AnimOverride
    {
        get { return ((WeaponDesc)Desc).m_animatorOverrideName; }
    }

    public EWeaponType WeaponType
    {
        get { return ((WeaponDesc)Desc).WeaponType; }
    }

    public bool RightHanded
    {
        get { return ((WeaponDesc)Desc).RightHanded; }
    }

    public bool DualWielding
    {
        get { return ((WeaponDesc)Desc).m_dualWielding; }
    }

    public GameObject DrawnWeapon
    {
        get { return m_drawnWeapon; }
    }

    public GameObject DrawnWeaponDual
    {
        get { return m_drawnWeaponDual; }
    }

    public GameObject SheathedWeapon
    {
        get { return m_sheathedWeapon; }
    }

    public WeaponBehaviour WeaponBehaviour
    {
        get { return m_weaponBehaviour; }
    }

    public bool Silenced { get; set; }

    #endregion

    #region MEMBER_FUNCTIONS
    public override void Initialize(ItemDesc desc, ICharacter owner)
    {
        base.Initialize(desc, owner);

        // owner must be non-null here; the flag switches OnEquipped to NPC bone naming.
        m_isNPCWeapon = owner.CharacterType == CharacterType.NPC;
    }

    public override void OnEquipped()
    {
        WeaponDesc weaponDesc = (WeaponDesc)Desc;

        string boneName = (weaponDesc.RightHanded) ? R_DRAWN_WEAPON_BONE : L_DRAWN_WEAPON_BONE;
        // For an NPC with a drawn path set, the bone searched for is named exactly like that
        // resource path, so the NPC's hierarchy must contain a transform with that name.
        if (m_isNPCWeapon && !System.String.IsNullOrEmpty(weaponDesc.DrawnWeaponPath))
        {
            boneName = weaponDesc.DrawnWeaponPath; //handle NPC sheath
        }
        m_drawnWeapon = SpawnObjectFromName(boneName, weaponDesc.DrawnWeaponPath);

        if (m_drawnWeapon != null)
        {
            // The behaviour is looked up on the prefab root first, then on its children.
            m_weaponBehaviour = m_drawnWeapon.GetComponent<WeaponBehaviour>();
            if(m_weaponBehaviour == null)
            {
                m_weaponBehaviour = m_drawnWeapon.GetComponentInChildren<WeaponBehaviour>();
            }

            if (m_weaponBehaviour != null)
            {
                m_weaponBehaviour.Weapon = this;
                m_weaponBehaviour.Desc = weaponDesc;
            }
        }

        // The second model uses the dual weapon's own descriptor and handedness, and never the NPC
        // bone override.
        if (DualWielding)
        {
            var dualDesc = weaponDesc.m_dualWeapon.Desc;
            boneName = dualDesc.RightHanded ? R_DRAWN_WEAPON_BONE : L_DRAWN_WEAPON_BONE;
            m_drawnWeaponDual = SpawnObjectFromName(boneName, dualDesc.DrawnWeaponPath);

            if (m_drawnWeaponDual != null)
            {
                WeaponBehaviour behaviour = m_drawnWeaponDual.GetComponent<WeaponBehaviour>();
                if(behaviour == null)
                    behaviour = m_drawnWeaponDual.GetComponentInChildren<WeaponBehaviour>();

                if (behaviour != null)
                {
                    behaviour.Weapon = this;
                    behaviour.Desc = dualDesc;
                }
            }
        }

        // Equipping always ends with the weapon put away; callers must call DrawWeapon to show it.
        SheathWeapon();
    }

    public override void OnUnequipped()
    {
        // Only the drawn models are destroyed; the sheathed objects are left untouched.
        if (m_drawnWeapon != null)
        {
            GameObject.Destroy(m_drawnWeapon);
        }

        if (m_drawnWeaponDual != null)
        {
            GameObject.Destroy(m_drawnWeaponDual);
        }
    }

    /// <summary>
    /// Hides the drawn models and shows the sheathed ones; each object is null-checked, so missing
    /// pieces are skipped.
    /// </summary>
    public virtual void SheathWeapon()
    {
        if (m_drawnWeapon != null)
        {
            m_drawnWeapon.SetActive(false);
        }

        if(m_drawnWeaponDual != null)
        {
            m_drawnWeaponDual.SetActive(false);
        }

        if (m_sheathedWeapon != null)
        {
            m_sheathedWeapon.SetActive(true);
        }

        if(m_sheathedWeaponDual != null)
        {
            m_sheathedWeaponDual.SetActive(true);
        }
    }

    public virtual void DrawWeapon(bool alertUI = true)
    {
        if (m_sheathedWeapon != null)
        {
            m_sheathedWeapon.SetActive(false);
        }

        if (m_sheathedWeaponDual != null)
        {
            m_sheathedWeaponDual.SetActive(false);
        }

        if (m_drawnWeapon != null)
        {
            m_drawnWeapon.SetActive(true);
        }

        if (m_drawnWeaponDual != null)
        {
            m_drawnWeaponDual.SetActive(true);
        }

        // Pass alertUI false to switch models without telling the interface manager the weapon
        // type.
        if (alertUI)
        {
            Game.Instance().InterfaceManager.UpdateWeapon(this.WeaponType);
        }
    }
    #endregion

    #region HELPER_FUNCTIONS
    private Transform FindTransformByName(Transform parent, string name)
    {
        if (parent == null)
            return null;

        // The parent itself is checked first. GetComponentsInChildren also includes inactive
        // objects and the parent, and the first match in hierarchy order is returned.
        if (parent.name == name)
            return parent;

        Component[] matchingTransforms = parent.GetComponentsInChildren(typeof(Transform), true);
        
        foreach(Transform child in matchingTransforms)
        {
            if (child.name == name)
                return child;
        }
        
        return null;
    }

    private GameObject SpawnObjectFromName(string BoneName, string WeaponName)
    {
        // Returns null and logs an error if the bone or the Resources prefab is missing; otherwise
        // the instance sits exactly on the bone with zero local offset and rotation.
        Transform parentBone = FindTransformByName(m_owner.GetTransform(), BoneName);

        if (parentBone == null)
        {
            Debug.LogError("ERROR Weapon::Initialize Unable to find GameObject '" + BoneName + "'.");
            return null;
        }

        GameObject weaponObject = (Resources.Load(WeaponName, typeof(GameObject))) as GameObject;
        if (weaponObject == null)
        {
            Debug.LogError("ERROR Weapon::Initialize Unable to find GameObject '" + WeaponName + "'.");
            return null;
        }

        GameObject spawnObject = GameObject.Instantiate(weaponObject);
        spawnObject.transform.parent = parentBone;

        spawnObject.transform.localPosition = Vector3.zero;
        spawnObject.transform.localRotation = Quaternion.identity;

        return spawnObject;
    }
    #endregion
}
