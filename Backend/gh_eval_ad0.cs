/// <summary>
/// Feeds one action at a time through states held in a static table shared by every instance with
/// the same TItem and TTag, and reports whether to continue or quit. Each instance keeps only its
/// current and previous state, and returns to state 0 after an end state or a quit request.
/// </summary>
[System.Serializable]
public enum DfaResult
{
	Continue,
	Quit,
	QuitByDefault,
	EndOfInput
}
internal abstract class Dfa<TItem, TTag>
{
	protected static DfaState<TItem, TTag>[] States = new DfaState<TItem, TTag>[32];

	protected static bool SkipOnInput = false;

	protected static object SyncRoot = new object();
	protected static int EndAction = 0;
	public int PreviousState;
	public int CurrentState = 0;
	public bool QuitRequested;
	public TItem CurrentItem;
	public static DfaState<TItem, TTag> AddState(DfaState<TItem, TTag> state)
	{
		if (state.Id >= Dfa<TItem, TTag>.States.Length)
		{
			int length;
			// The table doubles, or jumps to id + 1 when that is larger: with length 32, id 40
			// gives 64 and id 70 gives 71.
			if (state.Id >= 2 * Dfa<TItem, TTag>.States.Length)
			{
				length = state.Id + 1;
			}
			else
			{
				length = 2 * Dfa<TItem, TTag>.States.Length;
			}
			DfaState<TItem, TTag>[] array = Dfa<TItem, TTag>.States;
			Dfa<TItem, TTag>.States = new DfaState<TItem, TTag>[length];
			array.CopyTo(Dfa<TItem, TTag>.States, 0);
		}
		if (Dfa<TItem, TTag>.States[state.Id] != null)
		{
			throw new DfaException("state.Id must be equal to States index!", 0, state.Id);
		}
		Dfa<TItem, TTag>.States[state.Id] = state;
		return state;
	}
	public virtual DfaResult Input(int action, TItem item)
	{
		if (Dfa<TItem, TTag>.States.Length == 0)
		{
			return DfaResult.Continue;
		}
		this.CurrentItem = item;
		if (!Dfa<TItem, TTag>.SkipOnInput)
		{
			this.OnInput();
		}
		// The end action finishes input only in start state 0, and no transition is taken.
		if (this.CurrentState == 0 && action == Dfa<TItem, TTag>.EndAction)
		{
			return DfaResult.EndOfInput;
		}
		this.PreviousState = this.CurrentState;
		bool usedDefault;
		this.CurrentState = Dfa<TItem, TTag>.States[this.CurrentState].NextState(action, this, out usedDefault);
		if (this.CurrentState < 0)
		{
			// The state is reset to the start before throwing, so the next Input begins afresh.
			this.CurrentState = 0;
			throw new DfaException(string.Format("Invalid next DFA state! action={0} currentstate={1}", action, this.PreviousState), action, this.PreviousState);
		}
		if (this.CurrentState >= Dfa<TItem, TTag>.States.Length)
		{
			throw new DfaException("Bad DFA state!", action, this.CurrentState);
		}
		if (Dfa<TItem, TTag>.States[this.CurrentState] == null)
		{
			throw new DfaException("Bad DFA state!", action, this.CurrentState);
		}
		if (!Dfa<TItem, TTag>.States[this.CurrentState].NoEnterAction)
		{
			Dfa<TItem, TTag>.States[this.CurrentState].OnEnter(action, this);
		}
		if (!Dfa<TItem, TTag>.States[this.CurrentState].IsEndState && !this.QuitRequested)
		{
			return DfaResult.Continue;
		}
		// OnEnter may set QuitRequested. It is cleared here and the DFA goes back to state 0,
		// leaving the end state in PreviousState.
		this.QuitRequested = false;
		this.PreviousState = this.CurrentState;
		this.CurrentState = 0;
		// QuitByDefault tells the caller that the final state came from the default transition.
		if (usedDefault)
		{
			return DfaResult.QuitByDefault;
		}
		return DfaResult.Quit;
	}
	protected abstract void OnInput();
}
