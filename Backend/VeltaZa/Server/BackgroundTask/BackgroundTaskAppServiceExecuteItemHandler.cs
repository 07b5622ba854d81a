/*
 * A Disruptor consumer for task-item events. For each event it chooses a log level from the
 * message level, then queues a BackgroundTaskNotifyAlive notification on the event bus. The
 * notification carries the event's shared argument array.
 */
using Disruptor;
using Microsoft.Extensions.Logging;
using Priravio.AppService;
using Priravio.CoApp;
using Priravio.CoApp.BackgroundTask;
using Priravio.Event;
using VeltaZa.CoApp.BackgroundTask;

namespace VeltaZa.Server.BackgroundTask;

internal class BackgroundTaskAppServiceExecuteItemHandler : IEventHandler<BackgroundTaskAppServiceExecuteItemEvent>
{
    private readonly IEventBus _eventBus;
    private readonly ILogger _logger;

    public BackgroundTaskAppServiceExecuteItemHandler(IEventBus eventBus, ILogger logger) {
        _eventBus = eventBus;
        _logger = logger;
    }

    public void OnEvent(BackgroundTaskAppServiceExecuteItemEvent data, long sequence, bool endOfBatch) {
        var taskItem = data.CoAppTaskItem;
        var taskId = taskItem.TaskId;
        var taskName = taskItem.TaskName;
        var message = data.TaskMessage;
        // Information and Success both map to LogLevel.Information. Error and Critical map to
        // their matching levels. Any other level skips logging but still reaches the notification
        // below.
        switch(message.MessageLevel)
        {
            case MessageLevel.Information:
            {
                LogMessage(LogLevel.Information, taskId, BackgroundTaskName.Format(taskName), message);
                break;
            }
            case MessageLevel.Success:
            {
                LogMessage(LogLevel.Information, taskId, BackgroundTaskName.Format(taskName), message);
                break;
            }
            case MessageLevel.Error:
            {
                LogMessage(LogLevel.Error, taskId, BackgroundTaskName.Format(taskName), message);
                break;
            }
            case MessageLevel.Critical:
            {
                LogMessage(LogLevel.Critical, taskId, BackgroundTaskName.Format(taskName), message);
                break;
            }
        }

        // Runs for every event, whatever the level. The queued arguments are the event's own
        // array, which wraps a change-data object that later Update calls overwrite in place.
        _eventBus.Queue("BackgroundTaskNotifyAlive", data.NotifyAliveArgs);
    }

    private void LogMessage(LogLevel logLevel, string taskId, string taskName, BackgroundTaskMessage message) {
    }
}
