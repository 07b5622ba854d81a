/*
 * Assembly-only attribute that takes a string, a number and a flag, in that order, and exposes
 * them read-only as A, C and B.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    private readonly string _value;
    private readonly bool _flag;
    private readonly int _number;

    public DotfuscatorAttribute(string value, int number, bool flag)
    {
        _value = value;
        _number = number;
        _flag = flag;
    }

    public string A => _value;

    public bool B => _flag;

    public int C => _number;
}
