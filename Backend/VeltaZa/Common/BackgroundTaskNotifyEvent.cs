/*
 * Holds one reusable notification slot for a Disruptor ring buffer. Producers call a Set overload
 * to fill Method, the hub method name, and Arguments, its single argument, and the handler later
 * reads both to send them. The log and alive message objects are created once per slot and
 * overwritten in place by each Set, so a slot's contents are only valid until the slot is
 * republished.
 */
using System.Runtime.CompilerServices;
using Disruptor;
using VeltaZa.Core;

namespace VeltaZa.Common;

internal class BackgroundTaskNotifyEvent
{
    private readonly BackgroundTaskLogMessage logMessage = new();
    private readonly BackgroundTaskAliveMessage aliveMessage = new();
    /// <summary>
    /// Always length one, and every Set overload writes only index 0.
    /// </summary>
    internal readonly object?[] Arguments = new object[1];
    internal object SyncRoot = new();
    private string method = "";

    internal string Method
    {
        get
        {
            return method;
        }
        set
        {
            method = value;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetAlive(
        TaskIdentifier notifyType,
        in StatusItem notifyState,
        string? taskId = null)
    {
        aliveMessage.Set(notifyType, notifyState);
        // A non-null taskId replaces the default alive tag as the method name.
        Set(taskId ?? BackgroundTaskNotifyMethods.BackgroundTaskNotifyAlive, aliveMessage);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set(
        string tag,
        in StatusItem notifyState)
    {
        Method = tag;
        // The reference is taken before the object is filled, but it is the same object, so
        // Arguments[0] ends up holding the freshly updated logMessage.
        BackgroundTaskLogMessage message = logMessage;
        logMessage.Set(notifyState);
        Arguments[0] = message;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set(
        string tag,
        in TaskMessageLevel logType,
        string? message = null,
        string? extra = null,
        object? state = null)
    {
        logMessage.Set(logType, message, extra, state);
        Set(tag, logMessage);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set(string tag, BackgroundTaskLogMessage message)
    {
        Method = tag;
        Arguments[0] = message;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Set(string tag, object? logData)
    {
        Method = tag;
        Arguments[0] = logData;
    }
}
