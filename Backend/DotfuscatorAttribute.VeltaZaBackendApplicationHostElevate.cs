/*
 * Attaches a string, an integer and a flag to an assembly, exposing them read-only as A, C and B.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    string e;
    bool f;
    int g;
    /// <summary>
    /// Parameter order is string, int, bool; c feeds C and b feeds B.
    /// </summary>
    public DotfuscatorAttribute(string a, int c, bool b)
    {
        e = a;
        g = c;
        f = b;
    }
    public string A
    {
        get
        {
            return e;
        }
    }
    public bool B
    {
        get
        {
            return f;
        }
    }
    public int C
    {
        get
        {
            return g;
        }
    }
}
