/*
 * Wraps a logger made by the injected factory and forwards every ILogger call to it unchanged, so
 * it can serve as ILogger<T>.
 */
using System;
using Microsoft.Extensions.Logging;

/// <summary>
/// 日志记录器
/// </summary>
/// <typeparam name="T"></typeparam>
internal class TypedLogger<T> : ILogger<T>, ILogger
{
    /// <summary>
    /// Created once in the constructor; every member delegates to it.
    /// </summary>
    private readonly ILogger _logger;
    /// <summary>
    /// 源
    /// </summary>
    public TypedLogger(ILoggerFactory factory) : this(factory, LoggerHelper.GetCategoryName<T>())
    {
    }

    /// <summary>
    /// 源
    /// </summary>
    /// <param name="factory">工厂</param>
    /// <param name="name">名称</param>
    /// <exception cref="System.ArgumentNullException"></exception>
    public TypedLogger(ILoggerFactory factory, string name)
    {
        // Checked before CreateLogger so a missing factory fails with a clear argument error
        // rather than a null dereference.
        if (factory == default)
        {
            throw new ArgumentNullException(nameof(factory));
        }

        _logger = factory.CreateLogger(name);
    }

    public System.IDisposable BeginScope<TState>(TState state)
    {
        return _logger.BeginScope<TState>(state);
    }

    public bool IsEnabled(Microsoft.Extensions.Logging.LogLevel logLevel)
    {
        return _logger.IsEnabled(logLevel);
    }

    /// <summary>
    /// Level filtering, formatting and output all happen in the wrapped logger; nothing is checked
    /// here.
    /// </summary>
    public void Log<TState>(Microsoft.Extensions.Logging.LogLevel logLevel, Microsoft.Extensions.Logging.EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
    {
        _logger.Log(logLevel, eventId, state, exception, formatter);
    }
}
