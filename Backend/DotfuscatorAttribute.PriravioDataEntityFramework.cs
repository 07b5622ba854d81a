/*
 * Assembly-level attribute that keeps a string, an integer and a boolean given to its constructor
 * and exposes them read-only.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
	private string nameValue;

	private bool typeValue;

	private int flagsValue;

	public string Name => nameValue;

	public bool Type => typeValue;

	public int Flags => flagsValue;

	/// <summary>
	/// The number argument becomes Flags and invoke becomes Type.
	/// </summary>
	public DotfuscatorAttribute(string name, int number, bool invoke)
	{
		nameValue = name;
		flagsValue = number;
		typeValue = invoke;
	}
}
