using System;

/// <summary>
/// Attribute used by the Dotfuscator Community Edition to prevent code which is meant for
/// external use from being removed, and to support incremental obfuscation.
/// </summary>
[AttributeUsage(AttributeTargets.Assembly)]
[System.Runtime.InteropServices.ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    /// <summary>
    /// These fields are assigned only in the constructor, so an instance's values never change
    /// after it is created.
    /// </summary>
    private string m_Name;
    private bool m_DefaultSwitch;
    private int m_Builds;

    /// <summary>
    /// Initializes a new instance of the <see cref="DotfuscatorAttribute"/>
    /// class.
    /// </summary>
    public DotfuscatorAttribute(string name, int builds, bool flag)
    {
        m_Name = name;
        m_Builds = builds;
        // The third argument, flag, is stored as DefaultSwitch. The argument order is name,
        // builds, flag, which differs from the field order above, so callers must not pass them by
        // field order.
        m_DefaultSwitch = flag;
    }

    /// <summary>
    /// Gets the value of the internal Dotfuscator property
    /// </summary>
    public string Name
    {
        get { return m_Name; }
    }

    /// <summary>
    /// Gets the value of the internal Dotfuscator property
    /// </summary>
    public bool DefaultSwitch
    {
        get { return m_DefaultSwitch; }
    }

    /// <summary>
    /// Gets the value of the internal Dotfuscator property
    /// </summary>
    public int Builds
    {
        get { return m_Builds; }
    }
}
