/*
 * Declares an assembly-only attribute that stores a string, an integer and a flag and exposes them
 * read-only as A, C and B.
 */
using System;

[AttributeUsage(AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    private string textValue; private bool flagValue; private int numberValue;
    /// <summary>
    /// The arguments come in the order text, number, flag, which is not the order of the properties
    /// A, B, C.
    /// </summary>
    public DotfuscatorAttribute(string a, int c, bool b) { textValue = a; numberValue = c; flagValue = b; }
    public string A => textValue;
    public bool B => flagValue;
    public int C => numberValue;
}
