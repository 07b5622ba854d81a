using System;
using Microsoft.Extensions.Logging;

/// <summary>
/// 启动检查的一条结果：等级、消息和异常
/// </summary>
internal class StartupCheckItem
{
    /// <summary>等级（Warning 及以上的结果被报告）</summary>
    public LogLevel Level;

    public string Message;

    public Exception Exception;

    public static StartupCheckItem CreateError(string message, Exception exception) => CreateWithLevel(LogLevel.Error, message, exception);

    public static StartupCheckItem CreateWithLevel(LogLevel level, string message, Exception exception) => new StartupCheckItem { Level = level, Message = message, Exception = exception };

    /// <summary>A problem that a check found (reported as a warning).</summary>
    public static StartupCheckItem Create(string message, Exception exception) => CreateWithLevel(LogLevel.Warning, message, exception);

    public override string ToString() => $"{Level}: {Message}";
}
