using System;
using Microsoft.Extensions.Logging;

/// <summary>
/// 启动消息的接收者：启动期间记下的日志消息
/// </summary>
internal interface IStartupMessageSink
{
    void a(LogLevel level, string message, Exception exception);
}
