using System;
using Microsoft.Extensions.Logging;

/// <summary>
/// Creates loggers whose category is a type's display name (as <see cref="Logger{T}"/> names them), optionally with an own category,
/// and writes debug messages.
/// </summary>
static class LoggerHelper
{
    /// <summary>The logger category of <typeparamref name="T"/>: its full name, generic arguments left out, nested types joined by '.'.</summary>
    public static string GetCategoryName<T>()
    {
        return TypeNameFormatter.GetTypeDisplayName(typeof(T), includeGenericParameters: false, nestedTypeDelimiter: '.');
    }

    public static ILogger CreateLogger(Type type, ILoggerFactory factory)
    {
        return factory.CreateLogger(type);
    }

    public static ILogger<T> CreateLogger<T>(ILoggerFactory factory)
    {
        return new TypedLogger<T>(factory);
    }

    public static ILogger<T> CreateLogger<T>(ILoggerFactory factory, string name)
    {
        return new TypedLogger<T>(factory, name);
    }

    /// <summary>Writes a debug message.</summary>
    public static void LogDebug(ILogger logger, string message, params object[] args)
    {
        logger.LogDebug(message, args);
    }
}
