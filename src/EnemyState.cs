/*
 * Base class for enemy FSM states. Start caches the controller in m_machine. Update sends an enemy
 * with HitPoints at or below zero that is not yet IsDead to EnemyState_Dead, and otherwise defers
 * to the generic state.
 */
using FSM;

public abstract class EnemyState : State<Controller_Enemy, EnemyState>
{
    protected Controller_Enemy	m_machine;

    ///////////////////////////////////////////////////////////////////////////

    public override void Start( Controller_Enemy machine, EnemyState prevState )
    {
        m_machine = machine;
    } // Start

    ///////////////////////////////////////////////////////////////////////////

    public override void Stop( Controller_Enemy machine, EnemyState nextState )
    {
        base.Stop( machine, nextState );
    } // Stop

    ///////////////////////////////////////////////////////////////////////////

    public override EnemyState Update( Controller_Enemy machine )
    {
        // Reads m_machine, so Start must have run first.
        if(m_machine.HitPoints <= 0 && m_machine.IsDead == false)
        {
            return new EnemyState_Dead();
        }

        return base.Update(machine);
    } // Update
} // class EnemyState
