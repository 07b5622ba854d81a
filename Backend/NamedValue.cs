/*
 * Wraps one string fixed at construction and returns it unchanged through GetValue.
 */
using System;
internal class NamedValue : IInitContext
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
