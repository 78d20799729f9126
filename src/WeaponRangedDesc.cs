/*
 * Asset that holds a ranged weapon's per-level attribute blocks, ammo descriptions, initial ammo,
 * and movement and action settings for reloading and shooting. Instantiate builds a new
 * WeaponRanged from it for a given owner.
 */
using UnityEngine;

/// <summary>
/// Desc for WeaponRanged items
/// </summary>
[CreateAssetMenu(menuName = "Desc/Item/Weapon/Ranged Weapon")]
public class WeaponRangedDesc : WeaponDesc
{
	//---------------------------------------------------------------------------
	// Data
	//---------------------------------------------------------------------------

    [System.Serializable]
	public class AttributeData
	{
		/// <summary>
		/// Defaults: Accuracy, Range, Piercing and StoppingPower start at 0. ClipSize, ReloadAmount
		/// and MaxAmmo start at 1.
		/// </summary>
		public int Accuracy = 0;
		public int Range = 0;
		public int Piercing = 0;
		public int StoppingPower = 0;
		public int ClipSize = 1;
		public int ReloadAmount = 1;
		public int MaxAmmo = 1;
	}

	//---------------------------------------------------------------------------
	// Variables
	//---------------------------------------------------------------------------

	public AttributeData[] 										Attributes = new AttributeData[4];
	/// <summary>
	/// Defaults to an empty array rather than null, so it can be iterated without a null check.
	/// </summary>
	public AmmoDesc[]											m_ammoDescs = new AmmoDesc[0];
	public int													m_initialAmmo;

	public EPlayerMovement										m_initialMovement;
    /// <summary>
    /// By default a reload aims forward, can be interrupted and uses Run movement.
    /// </summary>
    public bool                                                 m_reloadAimForward = true;
	public bool													m_reloadUninterruptible;
	public EPlayerMovement										m_reloadMovement = EPlayerMovement.Run;
	public PawnAction											m_reloadAction;
	public PawnAction											m_shootAction;
	public float												m_inactiveSprintDelayOverride;

    public EPlayerMovement ReloadMovement
    {
        get { return m_reloadMovement; }
    }

    public bool ReloadAimForward
    {
        get { return m_reloadAimForward; }
    }
	//---------------------------------------------------------------------------
	// Item
	//---------------------------------------------------------------------------

	public override Item Instantiate (ICharacter owner)
	{
		// Each call returns a new WeaponRanged initialised with this desc and the owner, so
		// instances share this asset's data.
		WeaponRanged weapon = new WeaponRanged ();
		weapon.Initialize (this, owner);
		return weapon;
	}
}
