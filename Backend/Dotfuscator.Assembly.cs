/*
 * Assembly-only attribute that stores a string, an int and a bool, returned unchanged by A, C and
 * B.
 */
using System;
#nullable enable
#pragma warning disable
[AttributeUsage(AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DotfuscatorAttribute(string text, int number, bool flag) : Attribute
{
	public string A { get { return text; } }
	public bool B { get { return flag; } }
	public int C { get { return number; } }
}
