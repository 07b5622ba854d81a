internal class TextChangeEntry
{
	private TextAddition addition;

	private gh_eval_fy state;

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

	public gh_eval_fy State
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
