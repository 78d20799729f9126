/*
 * Accessory asset for power-ups that adds a configurable event name, exposed as EventToSend, and
 * creates PowerUp items bound to itself.
 */
using UnityEngine;

[CreateAssetMenu( menuName = "Desc/Item/Accessory/Power Up" )]
public class PowerUpDesc : AccessoryDesc
{
	[SerializeField]
	protected string m_event = "UsedHealthPack";
	public string EventToSend{ get{ return m_event; } }

	//-------------------------------------------------------------------------------------------------
	public override Item Instantiate(ICharacter owner)
	{
		PowerUp accessory = new PowerUp();
		accessory.Initialize(this, owner);
		
		return accessory;
	}
}
