/*
 * Assembly-only attribute holding a string, an integer and a flag, set at construction and read
 * back through getters.
 */
using System;

[AttributeUsage(validOn: AttributeTargets.Assembly)]
[global::System.Runtime.InteropServices.ComVisibleAttribute(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    private string text;
    private bool flag;
    private int number;

    /// <summary>
    /// Arguments arrive as string, int, bool, so c fills C and b fills B.
    /// </summary>
    public DotfuscatorAttribute(string a, int c, bool b)
    {
        text = a;
        number = c;
        flag = b;
    }

    public string A
    {
        get => text;
    }

    public bool B
    {
        get => flag;
    }

    public int C
    {
        get => number;
    }
}
