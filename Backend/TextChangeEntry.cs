/// <summary>
/// Pairs a text addition with a CompiledQuery state. Both stay null until set, and neither
/// constructor sets State.
/// </summary>
internal class TextChangeEntry
{
	private TextAddition addition;

	private CompiledQuery state;

	public TextChangeEntry()
	{
	}

	public TextChangeEntry(TextAddition addition)
	{
		Addition = addition;
	}

	public TextAddition Addition
	{
		get
		{
			return addition;
		}
		set
		{
			addition = value;
		}
	}

	public CompiledQuery State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
		}
	}
}
