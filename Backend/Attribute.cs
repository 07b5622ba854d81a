/*
 * Assembly-level attribute that stores a string, a number and a flag set once at construction and
 * exposes them read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
[global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
public sealed class DotfuscatorAttribute : Attribute
{
	private string text;

	private bool flag;

	private int number;

	public string A => text;

	public bool B => flag;

	public int C => number;

	/// <summary>
	/// Parameters come in the order string, int, bool, so the second argument sets C and the third
	/// sets B.
	/// </summary>
	public DotfuscatorAttribute(string a, int c, bool b)
	{
		text = a;
		number = c;
		flag = b;
	}
}
