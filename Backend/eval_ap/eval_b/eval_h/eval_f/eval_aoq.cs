using System;
using System.Collections.Generic;
namespace eval_ap.eval_b.eval_h.eval_f
{
	/// <summary>
	/// Represents a graph node in a DFA state.
	/// At the same time the DFA state itself can be seen as a
	/// decision tree.
	/// A graph node has a one or many values (so it can have also
	/// one or many children.
	/// </summary>
	/// <typeparam name="T0">Action type</typeparam>
	/// <typeparam name="T1">AdditionalAction type</typeparam>
	abstract class DfaNode<T0, T1>
	{
		public bool NoAction = true;
		public bool IsFinal = false;

		/// Default next state
		protected int defaultState = -1;
		/// Node ID
		protected int id = 0;

		protected T1 additional;

		/// <summary>
		/// When set, transitions are stored here instead of in the dense array.
		/// </summary>
		protected IDictionary<Int32, Int32> transitionMap;

		/// <summary>
		/// Dense table indexed by input value, where -1 means no transition.
		/// </summary>
		protected Int32[] transitions;

		/// <summary>
		/// Analyse
		/// </summary>
		/// <param name="action"></param>
		/// <param name="stateMachine"></param>
		public abstract void Execute(int action, DfaStateMachine<T0, T1> stateMachine);

		public int GetId()
		{
			return id;
		}

		/// <summary>
		/// Add a value to this node
		/// </summary>
		/// <param name="value"></param>
		/// <param name="result"></param>
		public virtual void AddTransition(int value, int result)
		{
			if (transitionMap != null)
			{
				transitionMap.Add(value, result);
				return;
			}
			int i = 0;
			if (transitions == null)
			{
				// The array is sized to exactly value + 1, so a negative value throws here.
				transitions = new Int32[value + 1];
				i = 0;
			}
			else
			{
				if (transitions.Length < value + 1)
				{
					Int32[] lv = transitions;
					transitions = new Int32[value + 1];
					lv.CopyTo(transitions, 0);
					i = lv.Length;
				}
				else
				{
					i = transitions.Length;
				}
			}
			//this cycle is used to fill the needed values
			//with the "Error" value (-1)
			while (i < transitions.Length)
			{
				//default error value
				transitions[i] = -1;
				i++;
			}
			// Only slots added by this call were filled with -1. An existing entry for value is
			// overwritten.
			transitions[value] = result;
		}

		public void AddTransitions(int min, int max, int result)
		{
			// Adding from max downwards allocates the array once at max + 1. For example, min 3
			// and max 7 gives length 8, and 6..3 then fit without regrowth.
			int value = max;
			while (value >= min)
			{
				AddTransition(value, result);
				value--;
			}
		}

		public void AddTransitions(Int32[] sorted, int result)
		{
			// Sorts the caller's array in place, then adds from the largest value so the array is
			// allocated only once.
			Array.Sort(sorted);
			int i = sorted.Length - 1;
			while (i >= 0)
			{
				AddTransition(sorted[i], result);
				i--;
			}
		}

		public void SetDefault(int state)
		{
			defaultState = state;
		}

		/// <summary>
		/// Get the next state for the given value, or the default state
		/// when the value has no valid transition
		/// </summary>
		/// <param name="value"></param>
		/// <param name="stateMachine"></param>
		/// <param name="usedDefault"></param>
		/// <returns></returns>
		public virtual int GetNext(int value, DfaStateMachine<T0, T1> stateMachine, out bool usedDefault)
		{
			usedDefault = false;
			if (value >= 0)
			{
				int next;
				if (transitionMap != null)
				{
					if (!transitionMap.TryGetValue(value, out next))
					{
						next = -1;
					}
				}
				else if (transitions != null && value < transitions.Length)
				{
					next = transitions[value];
				}
				else
				{
					next = -1;
				}
				if (next >= 0)
				{
					return next;
				}
			}
			// A negative input, a missing entry or a -1 entry falls back to defaultState, which
			// stays -1 unless SetDefault was called.
			usedDefault = true;
			return defaultState;
		}
	}
}
