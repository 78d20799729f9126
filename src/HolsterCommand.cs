/*
 * Puts away the runner's current weapon, timed by animation events. StartCommand fires the
 * CHANGEWEAPON trigger and subscribes to the sheath events. The SheathWeapon event calls the
 * weapon's own SheathWeapon, and SheathWeaponComplete marks completion. With no runner or no
 * current weapon it completes at once.
 */
using UnityEngine;

public class HolsterCommand : Command 
{
	private Controller_Runner Player;
	private WeaponRanged Weapon;

	public HolsterCommand()
	{}

	public override void StartCommand(GameObject subject)
	{
		base.StartCommand(subject);
		if(Subject != null)
		{
			Player = Subject.GetComponent<Controller_Runner>();
			if(Player != null)
			{
				Weapon = Player.CurrentWeapon;
				
				if(Weapon != null)
				{
					Game.Instance().m_animEventManager.SheathWeapon += HandleEvent_SheathWeapon;
					Game.Instance().m_animEventManager.SheathWeaponComplete += HandleEvent_SheathWeaponComplete;
					Player.Animator.SetTrigger(PlayerAnimParameters.CHANGEWEAPON); 
					// Unless MoveOverride is set, holstering forces forward aim and Run movement.
					if(!Player.MoveOverride)
					{
						Player.AimState = Controller_Runner.AIM_FORWARD;
						Player.Movement = MovementType.Run;
					}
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
		Player = null;
		Weapon = null;
		// Aim is reset through the game's Player, because the stored reference was cleared just
		// above.
		Game.Instance().Player.AimState = AimingType.None;
		Game.Instance().m_animEventManager.SheathWeapon -= HandleEvent_SheathWeapon;
		Game.Instance().m_animEventManager.SheathWeaponComplete -= HandleEvent_SheathWeaponComplete;
		base.EndCommand();
	}

	public void HandleEvent_SheathWeapon()
	{
		if(Weapon != null)
		{
			Weapon.SheathWeapon();
		}
	}

	public void HandleEvent_SheathWeaponComplete()
	{
		IsComplete = true;
		
	}
}
