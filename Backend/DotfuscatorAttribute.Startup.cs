/*
 * Assembly-level attribute, hidden from COM, that keeps three constructor values and exposes them
 * read-only.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
[global::System.Runtime.InteropServices.ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    string data1;
    bool data2;
    int data3;
    /// <summary>
    /// Parameters arrive as string, int, bool; c feeds C and b feeds B.
    /// </summary>
    public DotfuscatorAttribute(string a, int c, bool b)
    {
        data1 = a;
        data3 = c;
        data2 = b;
    }
    public string A { get { return data1; } }
    public bool B { get { return data2; } }
    public int C { get { return data3; } }
}
