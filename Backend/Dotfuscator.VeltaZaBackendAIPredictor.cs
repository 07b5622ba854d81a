/*
 * Assembly-level attribute, hidden from COM, that keeps one string, one integer and one flag from
 * its constructor and hands them back through read-only properties.
 */
using System;
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : System.Attribute
{
    private string @string;
    private bool @bool;
    private int @int;

    /// <summary>
    /// Arguments come in string, int, bool order, unlike the property order, so match them by type
    /// when applying the attribute.
    /// </summary>
    public DotfuscatorAttribute(string @string, int @int, bool @bool)
    {
        this.@string = @string;
        this.@int = @int;
        this.@bool = @bool;
    }
    public string String
    {
        get { return @string; }
    }
    public bool Bool
    {
        get { return @bool; }
    }
    public int Int
    {
        get { return @int; }
    }
}
