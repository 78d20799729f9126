/*
 * Tossed-item asset that adds throw tuning values (distance, upward thrust and explosion radius,
 * each -1 by default) and creates TossedItem instances bound to itself.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Desc/Item/Accessory/Tossed Item" )]
public class TossedItemDesc : AccessoryDesc
{
    public float m_distance = -1.0f;
    public float m_upwardThrust = -1.0f;
    public float m_radius = -1.0f;

	//-------------------------------------------------------------------------------------------------
	public override Item Instantiate(ICharacter owner)
	{
		TossedItem item = new TossedItem();
		item.Initialize(this, owner);
		
		return item;
	}
}
