/*
 * A generic state machine run by explicit calls. Start and Stop begin and end a run. Update asks
 * the current state for a successor. Assigning State stops the old state and starts the new one
 * while the machine is running. No state hook is called unless Owner is set, so set Owner before
 * Start.
 */
namespace FSM
{
	public class Machine<TOwner, TState> where TOwner : class where TState : State<TOwner, TState>
	{
		private TState _state;
		public TOwner Owner
		{
			get;
			set;
		}
		public bool IsRunning
		{
			get;
			private set;
		}
		public TState State
		{
			get { return _state; }
			set { SetState(value); }
		}

		public Machine()
		{
		}

		public Machine(TState initialState)
		{
			_state = initialState;
		}

		public void Start()
		{
			if (IsRunning)
			{
				return;
			}
			IsRunning = true;
			if (_state != null && Owner != null)
			{
				_state.Start(Owner, null);
			}
		}

		public void Stop()
		{
			if (!IsRunning)
			{
				return;
			}
			if (_state != null && Owner != null)
			{
				_state.Stop(Owner, null);
			}
			IsRunning = false;
		}

		public void Update()
		{
			if (!IsRunning || _state == null || Owner == null)
			{
				return;
			}
			TState updatingState = _state;
			TState nextState = _state.Update(Owner);
			// If a state assigned State during its own Update, the switch has already happened.
			// That is logged as a warning, and the state it returned is still applied after.
			if (_state != updatingState)
			{
				string ownerName = Owner != null ? Owner.GetType().Name : GetType().Name;
				string stateName = _state != null ? _state.GetType().Name : "null state";
				string message = ownerName + " transitioned to " + stateName + " during " + updatingState.GetType().Name + " update.";
				UnityEngine.Debug.LogWarning(message);
			}
			if (nextState != null)
			{
				State = nextState;
			}
		}

		private void SetState(TState nextState)
		{
			// A new state with the same runtime type as the current one is ignored, so a state
			// cannot restart itself this way.
			if (nextState != null && _state != null && nextState.GetType() == _state.GetType())
			{
				return;
			}
			if (nextState == null && _state == null)
			{
				return;
			}
			if (IsRunning && _state != null && Owner != null)
			{
				_state.Stop(Owner, nextState);
			}
			TState prevState = _state;
			_state = nextState;
			// OnStateChanged runs after the swap and before the new state's Start, so overrides
			// see the new state already set.
			OnStateChanged(prevState);
			if (IsRunning && _state != null && Owner != null)
			{
				_state.Start(Owner, prevState);
			}
		}

		protected virtual void OnStateChanged(TState prevState)
		{
		}

		/// <summary>
		/// When the object is finalized, a machine that is still running is stopped, and the
		/// current state's Stop gets a null next state.
		/// </summary>
		~Machine()
		{
			Stop();
		}
	}
}
