/*
 * Holds ten unsigned values of four widths in public fields and exposes each through explicit
 * gh_eval_l accessors that return the stored field unchanged, with no conversion or checks.
 */
using System;

internal sealed class ValueRecord : gh_eval_l
{
	public ushort ShortValue;
	public byte ByteValue;
	public ulong FirstLongValue;
	public ulong SecondLongValue;
	public ulong ThirdLongValue;
	public uint FirstIntValue;
	public uint SecondIntValue;
	public ulong FourthLongValue;
	public ulong FifthLongValue;
	public ulong SixthLongValue;

	[NonSerialized] private string _text;

	/// <summary>
	/// Explicit implementation, so callable only through a gh_eval_l reference, not through a
	/// ValueRecord variable.
	/// </summary>
	ushort gh_eval_l.eval_u()
	{
		return this.ShortValue;
	}

	byte gh_eval_l.eval_v()
	{
		return this.ByteValue;
	}

	ulong gh_eval_l.eval_w()
	{
		return this.FirstLongValue;
	}

	ulong gh_eval_l.eval_x()
	{
		return this.SecondLongValue;
	}

	ulong gh_eval_l.eval_y()
	{
		return this.ThirdLongValue;
	}

	uint gh_eval_l.eval_z()
	{
		return this.FirstIntValue;
	}

	uint gh_eval_l.eval_aa()
	{
		return this.SecondIntValue;
	}

	ulong gh_eval_l.eval_ab()
	{
		return this.FourthLongValue;
	}

	ulong gh_eval_l.eval_ac()
	{
		return this.FifthLongValue;
	}

	ulong gh_eval_l.eval_ad()
	{
		return this.SixthLongValue;
	}
}
