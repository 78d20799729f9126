/*
 * Editor asset describing an accessory: its Resources prefab and animation paths, the hand to
 * attach to, per-level carry limits, and a factory making an Accessory bound to it.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Desc/Item/Accessory/Accessory" )]
public class AccessoryDesc : ItemDesc
{
    public enum AccessoryHand
    {
        Default,
        Left,
        Right
    }

	[ResourcePathString]
	public string m_prefabPath;

	[ResourcePathString]
	public string m_animOverride;

	/// <summary>
	/// Default means the right hand when equipping, while a toss resolves it from the current
	/// ranged weapon.
	/// </summary>
	public AccessoryHand m_handPlacement = AccessoryHand.Default;

    [SerializeField]
    protected bool m_canUseInStruggle = false;

	[System.Serializable]
	public class AttributeData
	{
		public int MaxCount = 1;
	}

	/// <summary>
	/// One entry per level, indexed by the Accessory's LevelIdx.
	/// </summary>
	public AttributeData[] Attributes = new AttributeData[4];

    [SerializeField]
    public float m_randomPickUpChance = 0.02f;

    //-------------------------------------------------------------------------------------------------
    public bool CanUseInStruggle{ get{ return m_canUseInStruggle; } }

	//-------------------------------------------------------------------------------------------------
	public override Item Instantiate(ICharacter owner)
	{
		Accessory accessory = new Accessory();
		accessory.Initialize(this, owner);

		return accessory;
	}
}
