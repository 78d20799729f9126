/*
 * Abstract item description shared by weapons. It holds the animator override name, resource paths
 * for the drawn and sheathed models and the impact effects, the weapon type, dual-wield settings,
 * animator layer indices and handedness. Most values are read back through getter properties.
 */
using UnityEngine;

public abstract class WeaponDesc : ItemDesc
{
    public string m_animatorOverrideName;
    [ResourcePathString]
    public string m_drawnWeaponPath;
    [ResourcePathString]
    public string m_sheathedWeaponPath;
    public EWeaponType m_weaponType;
    public bool m_dualWielding;
    [SerializeField]
    public WeaponRangedBehaviour m_dualWeapon;
    [ResourcePathString]
    [SerializeField]
    protected string m_impactPrefab;
    [SerializeField]
    [ResourcePathString]
    protected string m_impactHeadPrefab;
    [ResourcePathString]
    [SerializeField]
    protected string m_impactAltPrefab;
    [SerializeField]
    [ResourcePathString]
    protected string m_impactAltHeadPrefab;
    [HideInInspector]
    public int m_lowerLayerIndex = -1;
    [HideInInspector]
    public int m_upperLayerIndex = -1;
    public bool m_rightHanded = true;

    public int LowerLayerIndex
    {
        get { return m_lowerLayerIndex; }
    }

    public int UpperLayerIndex
    {
        get { return m_upperLayerIndex; }
    }

    public string DrawnWeaponPath
    {
        get { return m_drawnWeaponPath; }
    }

    public string SheathedWeaponPath
    {
        get { return m_sheathedWeaponPath; }
    }

    public EWeaponType WeaponType
    {
        get { return m_weaponType; }
    }

    public bool RightHanded
    {
        get { return m_rightHanded; }
    }
    
    /// <summary>
    /// Chooses one of four impact paths. A critical hit selects the head variants and altFire
    /// selects the alt variants. For example, isCrit true with altFire false returns
    /// m_impactHeadPrefab.
    /// </summary>
    public string GetImpactVFX(bool isCrit, bool altFire = false)
    {
        if( isCrit )
        {
            return altFire ? m_impactAltHeadPrefab : m_impactHeadPrefab;
        }

        return altFire ? m_impactAltPrefab : m_impactPrefab;
    }
}
