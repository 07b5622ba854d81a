/*
 * Assembly-level attribute that stores a string, an integer and a boolean given at construction
 * and exposes them read-only.
 */
using System.Runtime.InteropServices;

[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    private string value;
    private bool flag;
    private int number;

    /// <summary>
    /// The argument order (string, int, bool) differs from the property order: A returns the
    /// string, B the bool and C the int.
    /// </summary>
    public DotfuscatorAttribute(string value, int number, bool flag)
    {
        this.value = value;
        this.number = number;
        this.flag = flag;
    }
    public string A
    {
        get
        {
            return value;
        }
    }
    public bool B
    {
        get
        {
            return flag;
        }
    }
    public int C
    {
        get
        {
            return number;
        }
    }
}
