using System.Text.Json;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Takes the application entries clients send: each goes into the program's log (the profile's logs) as one JSON entry.
/// </summary>
internal static class MicroReport
{
    private static readonly NLog.Logger Logger = NLog.LogManager.GetLogger(nameof(MicroReport));

    public static void Send(ApplicationReport report)
    {
        ArgumentNullException.ThrowIfNull(report);
        Logger.Info("Application report: {0}", JsonSerializer.Serialize(report.Values));
    }
}
