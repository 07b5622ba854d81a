using System.Diagnostics;

namespace VeltaZa.Backend.Startup;

internal static class DebugHelper
{
    public static bool IsDebugMode() => Debugger.IsAttached;
}
