/*
 * Runs a table-driven DFA. Process asks the current node in the static States table for its next
 * state through GetNext, runs that node's Execute when it has an action, and returns to state 0
 * after a final node or a reset request. Nodes must first be placed with Register, each at the
 * index equal to its id. States is static per closed generic type, so all machines with the same
 * T0 and T1 share one table, while CurrentState, PreviousState, Value and ResetRequested belong to
 * each instance.
 */
using System;
using System.Collections.Generic;
namespace eval_ap.eval_b.eval_h.eval_f
{
	/// <summary>
	/// Represents a DFA state machine
	/// </summary>
	/// <typeparam name="T0">Action, что выполняется</typeparam>
	/// <typeparam name="T1">AdditionalAction, что выполняется</typeparam>
	abstract class DfaStateMachine<T0, T1>
	{
		protected static int EndAction = 0;
		public int PreviousState = 0;
		public int CurrentState = 0;
		public bool ResetRequested;
		public T0 Value;
		protected static DfaNode<T0, T1>[] States = new DfaNode<T0, T1>[32];
		protected static bool initialized = false;
		protected static object lockObject = new object();

		protected abstract void Initialize();

		public static DfaNode<T0, T1> Register(DfaNode<T0, T1> state)
		{
			if (state.GetId() >= States.Length)
			{
				DfaNode<T0, T1>[] temp;
				int size = 0;
				// With 32 slots, id 40 doubles the table to 64, but id 70 grows it straight to 71.
				if (state.GetId() >= 2 * States.Length)
				{
					size = state.GetId() + 1;
				}
				else
				{
					size = 2 * States.Length;
				}
				temp = States;
				States = new DfaNode<T0, T1>[size];
				temp.CopyTo(States, 0);
			}
			// A duplicate id throws instead of replacing the node already registered.
			if (States[state.GetId()] != null)
			{
				throw new DfaStateException("state.Id must be equal to States index!", 0, state.GetId());
			}
			States[state.GetId()] = state;
			return state;
		}

		public virtual eval_aop Process(int action, T0 value)
		{
			bool usedDefault;
			if (States.Length == 0)
			{
				return eval_aop.eval_a;
			}
			Value = value;
			if (!initialized)
			{
				Initialize();
			}
			if (CurrentState == 0 && action == EndAction)
			{
				return eval_aop.d;
			}

			PreviousState = CurrentState;
			CurrentState = States[CurrentState].GetNext(action, this, out usedDefault);
			// GetNext falls back to the node's default state, which is -1 unless SetDefault was
			// called, so an unmatched action lands here; the machine is put back in state 0 before
			// throwing.
			if (CurrentState < 0)
			{
				CurrentState = 0;
				throw new DfaStateException(string.Format("Invalid next DFA state! action={0} currentstate={1}", (object)action, (object)PreviousState), action, PreviousState);
			}
			if (CurrentState >= States.Length || States[CurrentState] == null)
			{
				throw new DfaStateException("Bad DFA state!", action, CurrentState);
			}
			if (!States[CurrentState].NoAction)
			{
				States[CurrentState].Execute(action, this);
			}
			if (States[CurrentState].IsFinal || ResetRequested)
			{
				ResetRequested = false;
				PreviousState = CurrentState;
				CurrentState = 0;
				// The result tells whether the final node was reached through a default transition
				// or a matched one.
				if (usedDefault)
				{
					return eval_aop.eval_c;
				}
				return eval_aop.b;
			}
			return eval_aop.eval_a;
		}
	}
}
