using System;
using System.Linq;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>Switches of the back end's command line.</summary>
internal static class RuntimeSwitches
{
    /// <summary>The back end was started with <c>--standalone</c>.</summary>
    public static bool IsStandalone() => Environment.GetCommandLineArgs().Contains("--standalone", StringComparer.OrdinalIgnoreCase);
}
