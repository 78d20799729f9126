/*
 * A component base class that drives a state machine through Unity's lifecycle. Start activates
 * whatever NextState holds. Each Update first applies a pending switch and then updates the
 * current state. OnDestroy stops the current state. Writing NextState queues a switch, which takes
 * effect at the start of the next Update.
 */
namespace FSM
{
	public class MachineMonoBehaviour<TMachine, TState> : UnityEngine.MonoBehaviour where TMachine : UnityEngine.MonoBehaviour where TState : State<TMachine, TState>
	{
		private TState nextState;
		private TState state;
		private bool running;
		public bool Running
		{
			get { return running && state != null; }
		}
		public TState NextState
		{
			get { return nextState; }
			set { nextState = value; }
		}
		public TState State
		{
			get { return state; }
		}

		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
			if (running)
			{
				return;
			}
			state = nextState;
			if (state != null)
			{
				// The component passes itself as the owner. The cast gives null if the concrete
				// class is not TMachine.
				state.Start((object)this as TMachine, null);
			}
			running = true;
		}

		protected virtual void OnDestroy()
		{
			if (!running)
			{
				return;
			}
			if (state != null)
			{
				// The stopped state goes back into NextState, so a later Start would begin it
				// again.
				nextState = state;
				state.Stop((object)this as TMachine, null);
			}
			running = false;
		}

		protected virtual void Update()
		{
			if (!running)
			{
				return;
			}
			if (nextState != state)
			{
				TState prevState = state;
				if (state != null)
				{
					state.Stop((object)this as TMachine, nextState);
				}
				state = nextState;
				if (state != null)
				{
					state.Start((object)this as TMachine, prevState);
				}
			}
			if (state != null)
			{
				TState requestedState = state.Update((object)this as TMachine);
				// A null or identical return keeps the current state. Any other state is queued
				// and applied on the next Update.
				if (requestedState != state && requestedState != null)
				{
					nextState = requestedState;
				}
			}
		}
	}
}
