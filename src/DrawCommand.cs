/*
 * Makes the runner's NextWeapon its current weapon, timed by animation events. StartCommand
 * subscribes to the draw events, the DrawWeapon event performs the swap, and DrawWeaponComplete
 * marks the command complete. With no runner or no next weapon it completes at once without
 * subscribing. hasDrawn limits the swap to once per start.
 */
using UnityEngine;

public class DrawCommand : Command 
{
	private Controller_Runner Player;
	private WeaponRanged Weapon;
	private bool hasDrawn;

	public DrawCommand()
	{}
	
	public override void StartCommand(GameObject subject)
	{
		base.StartCommand(subject);
		hasDrawn = false;

		if(Subject != null)
		{
			Player = Subject.GetComponent<Controller_Runner>();
			if(Player != null)
			{
				Weapon = Player.NextWeapon;

				if(Weapon != null)
				{
					Game.Instance().m_animEventManager.DrawWeapon += HandleEvent_DrawWeapon;
					Game.Instance().m_animEventManager.DrawWeaponComplete += HandleEvent_DrawWeaponComplete;
				}
				else
					IsComplete = true;
			}
			else
				IsComplete = true;
		}
	}
	
	public override void EndCommand ()
	{
		// Draw runs here too, so the swap still happens if the command ends before the DrawWeapon
		// event fires.
		Draw();
		
		Player = null;
		Weapon = null;
		Game.Instance().m_animEventManager.DrawWeapon -= HandleEvent_DrawWeapon;
		Game.Instance().m_animEventManager.DrawWeaponComplete -= HandleEvent_DrawWeaponComplete;
		base.EndCommand();
	}

	public void HandleEvent_DrawWeapon()
	{
		Draw();
	}

	public void HandleEvent_DrawWeaponComplete()
	{
		IsComplete = true;
	}

	void Draw()
	{
		if(!hasDrawn && Player != null && Weapon != null)
		{
			hasDrawn = true;

			Player.CurrentWeapon = Weapon;
			
			Player.ReloadInterrupted = false;
			
			// If the drawn weapon has an empty clip, a reload starts right away.
			if(Player.CurrentWeapon.CurrentClip == 0)
			{
				Player.ReloadRangedWeapon();
			}
		}
	}
}
