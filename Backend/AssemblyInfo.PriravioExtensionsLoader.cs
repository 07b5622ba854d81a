/*
 * Defines an attribute for assemblies that keeps a string, a number and a flag from its
 * constructor and exposes them read-only.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    private string _text;
    private bool _flag;
    private int _number;

    /// <summary>
    /// The argument order differs from the property order: the second argument feeds C and the
    /// third feeds B.
    /// </summary>
    public DotfuscatorAttribute(string a, int c, bool b)
    {
        _text = a;
        _number = c;
        _flag = b;
    }

    public string A => _text;
    public bool B => _flag;
    public int C => _number;
}
