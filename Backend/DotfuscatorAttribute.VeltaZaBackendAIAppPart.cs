/*
 * Assembly-level attribute, hidden from COM, that takes a string, an int and a bool in its
 * constructor and exposes them read-only as A, C and B.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
	public string A
	{
		get
		{
			return this.text;
		}
	}

	public bool B
	{
		get
		{
			return this.flag;
		}
	}

	public int C
	{
		get
		{
			return this.number;
		}
	}

	public DotfuscatorAttribute(string a, int c, bool b)
	{
		this.text = a;
		this.number = c;
		this.flag = b;
	}

	private string text;

	private bool flag;

	private int number;
}
