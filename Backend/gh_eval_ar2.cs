/// <summary>
/// Wraps one gh_eval_a34 reference that callers can read and replace.
/// </summary>
internal sealed class ReferenceHolder
{
	public gh_eval_a34 Value
	{
		get
		{
			return this.value;
		}
		set
		{
			this.value = value;
		}
	}

	private gh_eval_a34 value;
}
