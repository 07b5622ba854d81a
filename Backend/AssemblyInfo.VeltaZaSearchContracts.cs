/*
 * Defines an assembly-level attribute, hidden from COM, that stores a string, an integer and a
 * flag given to its constructor.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    public string String => field;
    public bool Bool => field;
    public int Int => field;

    public DotfuscatorAttribute(string s, int i, bool b)
    {
        String = s;
        Int = i;
        Bool = b;
    }
}
