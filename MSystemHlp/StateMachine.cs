using System.Collections.Generic;
using System.Threading;

namespace Fendavel.MSystemHlp
{
    /// <summary>
    /// A state with the transitions allowed from each state. Callers hold the state lock around a read or a
    /// change that must not interleave with another thread's.
    /// </summary>
    public class StateMachine<TState>
    {
        private readonly Dictionary<KeyValuePair<TState, TState>, string> _transitions = new Dictionary<KeyValuePair<TState, TState>, string>();
        private readonly object _stateLock = new object();

        public StateMachine(TState initialState)
        {
            CurrentState = initialState;
        }

        public TState CurrentState { get; private set; }

        public void Allow(TState from, TState to, string description)
        {
            _transitions[new KeyValuePair<TState, TState>(from, to)] = description;
        }

        public virtual void TransitionDebugOut(string str)
        {
        }

        public virtual void StateDebugOut(string str)
        {
        }

        public void AcquireStateLock()
        {
            Monitor.Enter(_stateLock);
        }

        public void ReleaseStateLock()
        {
            Monitor.Exit(_stateLock);
        }

        /// <summary>
        /// Changes to the new state if the transition is allowed.
        /// </summary>
        public bool ChangeState(TState newState)
        {
            string description;
            if (!_transitions.TryGetValue(new KeyValuePair<TState, TState>(CurrentState, newState), out description))
            {
                StateDebugOut(string.Format("{0} -> {1} not allowed, stays {0}", CurrentState, newState));
                return false;
            }
            TransitionDebugOut(string.Format("{0} -> {1}: {2}", CurrentState, newState, description));
            CurrentState = newState;
            return true;
        }

        public void ForceChangeState(TState newState)
        {
            StateDebugOut(string.Format("{0} -> {1} (forced)", CurrentState, newState));
            CurrentState = newState;
        }
    }
}
