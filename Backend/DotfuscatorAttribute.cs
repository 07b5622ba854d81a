using System;
using System.Runtime.InteropServices;

/// <summary>Specifies the options used to run the Dotfuscator obfuscator tool on an assembly.</summary>
[AttributeUsage(AttributeTargets.Assembly)]
[ComVisible(false)]
public sealed class DotfuscatorAttribute : Attribute
{
    /// <summary>Gets the options used to run the Dotfuscator obfuscator tool on an assembly.</summary>
    public string Options { get; }

    /// <summary>Gets whether the Dotfuscator obfuscator tool was run on an assembly.</summary>
    public bool WasRun { get; }

    /// <summary>Gets the version of the Dotfuscator obfuscator tool used to run Dotfuscator on an assembly.</summary>
    public int Version { get; }

    /// <summary>Initializes a new instance of the <see cref="DotfuscatorAttribute"/> class.</summary>
    /// <param name="options">Specifies the options used to run the Dotfuscator obfuscator tool on an assembly.</param>
    /// <param name="version">Specifies the version of the Dotfuscator obfuscator tool used to run Dotfuscator on an assembly.</param>
    /// <param name="ranDotfuscator">Specifies whether the Dotfuscator obfuscator tool was run on an assembly.</param>
    public DotfuscatorAttribute(string options, int version, bool ranDotfuscator)
    {
        // Values are stored as given with no checks, so a null options string or a zero or
        // negative version is kept unchanged.
        Options = options;
        Version = version;
        // WasRun comes from the third argument; positional callers pass options, version, then the
        // flag.
        WasRun = ranDotfuscator;
    }
}
