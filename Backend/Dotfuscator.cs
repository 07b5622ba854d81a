/*
 * Assembly-level attribute, hidden from COM, that keeps a string, an integer and a flag read-only.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    string text;
    bool flag;
    int number;

    /// <summary>
    /// Parameters arrive as a, c, b and map to A, C, B.
    /// </summary>
    public DotfuscatorAttribute(string a, int c, bool b)
    {
        this.text = a;
        this.number = c;
        this.flag = b;
    }
    public string A { get { return text; } }
    public bool B { get { return flag; } }
    public int C { get { return number; } }
}
