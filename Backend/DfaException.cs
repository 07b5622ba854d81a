/// <summary>
/// Exception that records the action and state number involved when a DFA transition or
/// registration fails.
/// </summary>
internal class DfaException : System.Exception
{
	private int action;
	
	private int state;
	public int Action
	{
		get
		{
			return this.action;
		}
	}
	public int State
	{
		get
		{
			return this.state;
		}
	}
	public DfaException(string message, int action, int state) : base(message)
	{
		this.action = action;
		this.state = state;
	}
}
