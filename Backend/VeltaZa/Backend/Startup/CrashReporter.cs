using System.Text.Json;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Keeps the crash reports clients send: each goes into the program's log (the profile's logs) as one JSON entry.
/// </summary>
internal static class CrashReporter
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(nameof(CrashReporter));

    public static void Store(CrashReport report)
    {
        ArgumentNullException.ThrowIfNull(report);
        Logger.Error("Crash report: {0}", JsonSerializer.Serialize(report.Values));
    }
}
