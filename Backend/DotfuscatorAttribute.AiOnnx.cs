/*
 * Defines an assembly-level attribute that stores the string, integer and flag passed to its
 * constructor and returns them unchanged through the read-only properties A, B and C, in that
 * order.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : System.Attribute
{
    private string _text;
    private bool _flag;
    private int _number;

    public DotfuscatorAttribute(string text, int number, bool flag)
    {
        this._text = text;
        this._number = number;
        this._flag = flag;
    }

    public string A
    {
        get
        {
            return this._text;
        }
    }

    public bool B
    {
        get
        {
            return this._flag;
        }
    }

    public int C
    {
        get
        {
            return this._number;
        }
    }
}
