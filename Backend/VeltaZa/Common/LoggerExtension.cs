/*
 * Extension methods that report background-task events through an ILogger, through the task
 * owner's notification methods, or both. LogTaskNotify writes a structured log line tagged with
 * the owner's task id and name. The obsolete LogAndNotify overloads log first and then send the
 * same text, formatted, to the matching owner notify method. CheckProgress emits an alive
 * notification when a per-thread counter reaches 100, and the Notify helpers are thin one-argument
 * wrappers over the owner's Log methods.
 */
using System;
using Microsoft.Extensions.Logging;
using VeltaZa.Core;

namespace VeltaZa.Common;

internal static class LoggerExtension
{
    /// <summary>
    /// Per-thread counter, so each thread reaches 100 independently; only CheckProgress resets it.
    /// </summary>
    [ThreadStatic] private static int Progress;

    public static void LogTaskNotify(
        this ILogger logger, BackgroundTaskOwner disruptorType, TaskMessageLevel logType,
        string message)
    {
        var taskNotifyId = disruptorType.GetTaskId();
        var taskNotifyGroupTag = disruptorType.GetTaskName();

        // Information and Warning are both written at LogLevel.Information, and levels without a
        // case, such as Trace, produce no log entry.
        switch (logType)
        {
            case TaskMessageLevel.Information:
            case TaskMessageLevel.Warning:
                LogTask(logger, LogLevel.Information, taskNotifyId,
                    TaskName.eval_a(taskNotifyGroupTag), message);
                break;
            case TaskMessageLevel.Error:
                LogTask(logger, LogLevel.Error, taskNotifyId,
                    TaskName.eval_a(taskNotifyGroupTag), message);
                break;
            case TaskMessageLevel.Critical:
                LogTask(logger, LogLevel.Critical, taskNotifyId,
                    TaskName.eval_a(taskNotifyGroupTag), message);
                break;
        }
    }

    private static void LogTask(
        ILogger logger, LogLevel level, string taskNotifyId, string taskName,
        string message)
    {
        // Named placeholders produce the structured fields TaskId, TaskName and Message rather
        // than one interpolated string.
        logger.Log(level, "Task: {TaskId}({TaskName}), {Message}",
            taskNotifyId, taskName, message);
    }

    [Obsolete]
    public static void LogAndNotify(
        this TaskContext logType, ILogger
            logger, LogLevel logLevel, Exception? exception, string? message,
        params object?[] args)
    {
        // Delegates to the BackgroundTaskOwner overload using the context's owner.
        logType.GetOwner().LogAndNotify(logger, logLevel, exception, message, args);
    }

    [Obsolete]
    public static void LogAndNotify(
        this BackgroundTaskOwner disruptorType, ILogger logger,
        LogLevel logLevel, Exception? exception, string? message,
        params object?[] args)
    {
        logger.Log(logLevel, exception, message, args);
        // string.Format needs numeric placeholders like {0}. A named template hole such as {Id}
        // makes it throw FormatException, and a null message throws ArgumentNullException, both
        // after the ILogger write has already happened.
        var formatted = string.Format(message!, args);

        switch (logLevel)
        {
            case LogLevel.Trace:
                disruptorType.NotifyTrace(formatted);

                break;
            case LogLevel.Debug:
                disruptorType.LogDebug(formatted, null, null, false);

                break;
            case LogLevel.Information:
                disruptorType.LogInformation(formatted, null, null, false);

                break;
            case LogLevel.Warning:
                disruptorType.LogWarning(formatted, null, null, false);

                break;
            case LogLevel.Error:
                disruptorType.LogError(formatted, null, null, false);

                break;
            case LogLevel.Critical:
                disruptorType.LogCritical(formatted, null, null, false);

                break;
            // None is accepted, and only the ILogger call above takes effect; values outside the
            // enum throw.
            case LogLevel.None:
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
        }
    }

    public static void CheckProgress(this BackgroundTaskOwner disruptorType)
    {
        // Fires only at exactly 100: for example, 99 or 101 returns without notifying, while 100
        // resets the counter to 0 and sends one alive notification.
        if (Progress != 100)
            return;

        Progress = 0;
        disruptorType.NotifyAlive();
    }

    public static void NotifyTrace(
        this BackgroundTaskOwner disruptorType,
        string message)
    {
        var logType = TaskMessageLevel.Trace;
        disruptorType.Log(in logType, message, null, null, false);
    }

    public static void NotifyDebug(
        this BackgroundTaskOwner disruptorType,
        string message)
    {
        disruptorType.LogDebug(message, null, null, false);
    }

    public static void NotifyInformation(
        this BackgroundTaskOwner disruptorType,
        string message)
    {
        var logType = TaskMessageLevel.Information;
        disruptorType.Log(in logType, message, null, null, false);
    }

    public static void NotifyWarning(
        this BackgroundTaskOwner disruptorType,
        string message)
    {
        disruptorType.LogWarning(message, null, null, false);
    }

    public static void NotifyError(this BackgroundTaskOwner disruptorType, string message)
    {
        disruptorType.LogError(message, null, null, false);
    }

    public static void NotifyCritical(this BackgroundTaskOwner disruptorType, string message)
    {
        disruptorType.LogCritical(message, null, null, false);
    }
}
