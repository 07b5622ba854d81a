/*
 * Attribute holding a settable list of names passed to its constructor.
 */
using System;

internal class gh_eval_aa8
	: Attribute
{
	string[] names;

	public string[] Names
	{
		get
		{
			return this.names;
		}
		set
		{
			this.names = value;
		}
	}

	public gh_eval_aa8(params string[] values)
	{
		this.names = values;
	}
}
