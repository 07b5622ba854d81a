using System;
using NLog;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Keeps an error in the log before it is thrown (throw ErrorTracking.Capture(new ...)).
/// </summary>
internal static class ErrorTracking
{
    public static T Capture<T>(T exception) where T : Exception
    {
        LogManager.GetCurrentClassLogger().Warn(exception, exception.Message);
        return exception;
    }
}
