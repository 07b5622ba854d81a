using System;
internal class NamedValue : gh_eval_bgu
{
	private readonly string value;

	[NonSerialized]
	private string note;

	public NamedValue(string value)
	{
		this.value = value;
	}

	public string GetValue()
	{
		return value;
	}
}
