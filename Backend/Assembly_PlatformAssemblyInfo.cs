using System;
using System.Runtime.InteropServices;


[System.AttributeUsage(System.AttributeTargets.Assembly), ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
	public string A => _file;
	public bool B => _p;
	public int C => _tag;

	private string _file;
	private bool _p;
	private int _tag;
	public DotfuscatorAttribute(string file, int hash, bool p)
	{
		this._file = file;
		this._tag = hash;
		this._p = p;
	}
}
