/*
 * The base class for states. It has overridable Start, Stop and Update hooks; Update returns the
 * successor it requests, or null to stay.
 */
namespace FSM
{
	public abstract class State<TOwner, TState> where TOwner : class where TState : FSM.State<TOwner, TState>
	{
		public virtual void Start(TOwner owner, TState prevState)
		{
		}

		public virtual void Stop(TOwner owner, TState nextState)
		{
		}

		public virtual TState Update(TOwner owner)
		{
			return null;
		}
	}
}
