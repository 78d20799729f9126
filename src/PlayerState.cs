/*
 * Base for the runner's player states, run by a state machine over Controller_Runner. Start stores
 * the controller and hooks the input manager's mouse and input events to virtual handlers, and
 * Stop unhooks them. Each state reports its name and which weapon and struggle actions it allows.
 */
using UnityEngine;

public abstract class PlayerState : FSM.State<Controller_Runner, PlayerState>
{
	public const string IDLE = "PlayerState_Idle";
	public const string MOVE = "PlayerState_Move";
	public const string STRUGGLE = "PlayerState_Struggle";
	public const string DEAD = "PlayerState_Dead";
	
	protected Controller_Runner m_machine;
    /// <summary>
    /// Subclasses must call this before they use m_machine, because it is assigned only here.
    /// </summary>
    public override void Start(Controller_Runner machine, PlayerState prevState)
    {
        m_machine = machine;

        Game.Instance().InputManager.MouseDown += OnMouseDown;
        Game.Instance().InputManager.MouseUp += OnMouseUp;
        Game.Instance().InputManager.OnInput += OnInput;
    }

    public override void Stop(Controller_Runner machine, PlayerState nextState)
    {
        Game.Instance().InputManager.MouseDown -= OnMouseDown;
        Game.Instance().InputManager.MouseUp -= OnMouseUp;
        Game.Instance().InputManager.OnInput -= OnInput;
    }

    public abstract string GetStateName();

    /// <summary>
    /// Every permission defaults to true, and each state overrides only the ones it blocks.
    /// </summary>
    public virtual bool AllowAccessory() { return true; }
    public virtual bool AllowChangeMeleeWeapon() { return true; }
    public virtual bool AllowChangeRangedWeapon() { return true; }
    public virtual bool AllowFireRangedWeapon() { return true; }
    public virtual bool AllowReloadRangedWeapon() { return true; }
    public virtual bool AllowSwingMeleeWeapon() { return true; }
    public virtual bool AllowStruggle() { return true; }

    protected virtual void OnMouseDown(Vector3 screenPos) { }
    protected virtual void OnMouseUp(Vector3 screenPos) { }
    protected virtual void OnInput(InputMessage message) { }
}
