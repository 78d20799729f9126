/*
 * Base trigger volume for subclasses, which override two hooks. PlayerEnter runs once, on the
 * player's first entry. OtherEnter runs on every entry of any collider, the player included.
 */
using UnityEngine;

public class Trigger_Base : MonoBehaviour
{
	public bool m_showBoundingBox = true;
	public Color m_boundingBoxColor = Color.magenta;
	
	protected bool Triggered;
	protected Controller_Runner m_Player;
	protected Transform m_PlayerTransform;
	/// <summary>
	/// Fetched lazily from Game.Instance().Player and cached, so it stays null until a player
	/// exists.
	/// </summary>
	protected Transform PlayerTransform
	{
		get
		{
			if (m_PlayerTransform == null)
			{
				if (Game.Instance().Player != null)
				{
					m_PlayerTransform = Game.Instance().Player.GetTransform();
					if (m_Player == null)
					{
						m_Player = Game.Instance().Player;
					}
				}
			}
			return m_PlayerTransform;
		}
	}
	
	protected bool TriggerComplete;
	
	void Start()
	{
		m_Player = Game.Instance().Player;
	}
	
	protected virtual void OnTriggerEnter(Collider other)
	{
		if (other.transform == PlayerTransform)
		{
			if (!Triggered)
			{	
				PlayerEnter();
				Triggered = true;
				// TriggerComplete is set together with Triggered on this path, so the exit check
				// below never re-arms it and PlayerEnter fires once.
				TriggerComplete = true;
			}
		}
		
		OtherEnter(other);
	}
	
	protected virtual void OnTriggerExit(Collider other)
	{
		if (other.transform == m_PlayerTransform)
		{
			if (Triggered)
			{
				if (!TriggerComplete)
				{
					//If trigger isn't completed can be retriggered
					Triggered = false;
				}
			}
		}
	}
	
	public virtual void PlayerEnter()
	{
		
	}
	
	public virtual void OtherEnter(Collider Other)
	{
		
	}
}
