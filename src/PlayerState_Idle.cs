/*
 * Keeps the player idle. On entry it records the position and clears aim, movement and obstacle
 * type. While the game is not running, it pins the player to that spot with a fixed 40-degree yaw
 * and aim state 2. All weapon and accessory actions are blocked.
 */
using UnityEngine;

public class PlayerState_Idle : PlayerState
{
    private Vector3 StartPosition;

    public override string GetStateName() { return IDLE; }

    public override void  Start(Controller_Runner machine, PlayerState prevState)
    {
        base.Start(machine, prevState);

        StartPosition = m_machine.gameObject.transform.position;

        m_machine.AimState = 0;
        m_machine.Movement = 0;
        m_machine.ObstacleType = string.Empty;
    }

    public override void Stop(Controller_Runner machine, PlayerState nextState)
    {
    }

    public override PlayerState Update(Controller_Runner machine)
    {
        if (!Game.Instance().GameRunning)
        {
            m_machine.AimState = 2;

            // Position and rotation are rewritten every frame, so nothing can move or turn the
            // player until the game runs.
            machine.transform.rotation = Quaternion.Euler(0, 40, 0);
            machine.transform.position = StartPosition;
        }

        return base.Update(machine);
    }

    public override bool AllowAccessory() { return false; }
    public override bool AllowChangeMeleeWeapon() { return false; }
    public override bool AllowChangeRangedWeapon() { return false; }
    public override bool AllowFireRangedWeapon() { return false; }
    public override bool AllowReloadRangedWeapon() { return false; }
    public override bool AllowSwingMeleeWeapon() { return false; }
}
