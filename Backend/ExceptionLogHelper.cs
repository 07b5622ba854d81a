using System;
using Microsoft.Extensions.Logging;

/// <summary>
/// Logging of exceptions that the caller handles or throws on.
/// </summary>
internal static class ExceptionLogHelper
{
    /// <summary>
    /// Logs <paramref name="exception"/> as an error with <paramref name="message"/>, or with the exception's own message
    /// (and those of its inner exceptions) when no message is given.
    /// </summary>
    public static void LogException(ILogger logger, Exception exception, string message)
    {
        if (logger == null || exception == null)
        {
            return;
        }

        logger.LogError(exception, "{Message}", message ?? Describe(exception));
    }

    private static string Describe(Exception exception)
    {
        var text = exception.GetType().Name + ": " + exception.Message;
        for (var inner = exception.InnerException; inner != null; inner = inner.InnerException)
        {
            text += " --> " + inner.GetType().Name + ": " + inner.Message;
        }

        return text;
    }
}
