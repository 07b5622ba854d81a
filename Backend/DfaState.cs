/// <summary>
/// One DFA state that maps integer actions to next-state ids through a dictionary or a dense array,
/// falling back to a default next state when nothing matches. Transitions are added first;
/// Dfa.Input then calls NextState and, when enabled, OnEnter.
/// </summary>
internal abstract class DfaState<TItem, TTag>
{
	/// <summary>
	/// OnEnter runs only after a subclass or caller sets this to false.
	/// </summary>
	public bool NoEnterAction = true;
	
	protected int id;
	
	protected TTag tag;
	
	public bool IsEndState = false;
	
	protected System.Collections.Generic.IDictionary<int, int> transitionMap;
	
	protected int[] transitions;
	
	/// <summary>
	/// -1 means there is no default, and Dfa.Input throws when it gets a negative next state.
	/// </summary>
	protected int defaultNextState = -1;
	
	public abstract void OnEnter(int action, Dfa<TItem, TTag> dfa);
	
	public int Id
	{
		get
		{
			return this.id;
		}
	}
	public virtual void AddTransition(int action, int nextState)
	{
		if (this.transitionMap != null)
		{
			this.transitionMap.Add(action, nextState);
		}
		else
		{
			if (this.transitions == null)
			{
				// The array grows to exactly action + 1, with unused slots set to -1, so action 5
				// on an empty state gives a length of 6.
				this.transitions = new int[action + 1];
				for (int i = 0; i < this.transitions.Length; i++)
				{
					this.transitions[i] = -1;
				}
			}
			else if (this.transitions.Length < action + 1)
			{
				int[] array = this.transitions;
				this.transitions = new int[action + 1];
				array.CopyTo(this.transitions, 0);
				for (int i = array.Length; i < this.transitions.Length; i++)
				{
					this.transitions[i] = -1;
				}
			}
			this.transitions[action] = nextState;
		}
	}
	public void AddTransitions(int fromAction, int toAction, int nextState)
	{
		// Going in descending order sizes the array once, for the largest action, instead of
		// growing it step by step.
		for (int i = toAction; i >= fromAction; i--)
		{
			this.AddTransition(i, nextState);
		}
	}
	public void AddTransitions(int[] actions, int nextState)
	{
		// The sort is in place, so the caller's array is reordered.
		System.Array.Sort<int>(actions);
		for (int i = actions.Length - 1; i >= 0; i--)
		{
			this.AddTransition(actions[i], nextState);
		}
	}
	public void SetDefaultNextState(int nextState)
	{
		this.defaultNextState = nextState;
	}
	public virtual int NextState(int action, Dfa<TItem, TTag> dfa, out bool usedDefault)
	{
		usedDefault = false;
		int result;
		if (action < 0)
		{
			usedDefault = true;
			result = this.defaultNextState;
		}
		else if (this.transitionMap != null)
		{
			int num;
			if (this.transitionMap.TryGetValue(action, out num) && num >= 0)
			{
				result = num;
			}
			else
			{
				usedDefault = true;
				result = this.defaultNextState;
			}
		}
		else if (this.transitions != null && action < this.transitions.Length && this.transitions[action] >= 0)
		{
			result = this.transitions[action];
		}
		else
		{
			usedDefault = true;
			result = this.defaultNextState;
		}
		return result;
	}
}
