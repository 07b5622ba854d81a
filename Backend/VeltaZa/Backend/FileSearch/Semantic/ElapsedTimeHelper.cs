using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSearch.Semantic;

/// <summary>Whether a step's time is worth a log line.</summary>
internal static class ElapsedTimeHelper
{
    /// <summary>A step that took <paramref name="thresholdMilliseconds"/> or more, or any step when the log shows debug lines.</summary>
    public static bool ShouldLog(long elapsedMilliseconds, long thresholdMilliseconds, ILogger logger)
    {
        return elapsedMilliseconds >= thresholdMilliseconds || logger.IsEnabled(LogLevel.Debug);
    }

    public static double ToSeconds(long elapsedMilliseconds)
    {
        return elapsedMilliseconds / 1000d;
    }
}
