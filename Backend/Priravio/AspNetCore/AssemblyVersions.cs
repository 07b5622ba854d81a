using System;

namespace Priravio.AspNetCore;

/// <summary>
/// Version information for this package.
/// </summary>
internal static class AssemblyVersions
{
    /// <summary>
    /// The file and informational versions are set separately and need not match.
    /// </summary>
    internal const string FileVersion = "6.6.0.0";
    internal const string InformationalVersion = "3.3.1.0";
}
