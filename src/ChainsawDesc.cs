/*
 * Power-up asset whose factory creates a ChainsawAccessory initialized with this desc and the
 * given owner.
 */
using UnityEngine;


[CreateAssetMenu( menuName = "Desc/Item/Accessory/Chainsaw" )]
public class ChainsawDesc : PowerUpDesc
{
	//-------------------------------------------------------------------------------------------------
	public override Item Instantiate(ICharacter owner)
	{
		ChainsawAccessory accessory = new ChainsawAccessory();
		accessory.Initialize(this, owner);
		
		return accessory;
	}
}
