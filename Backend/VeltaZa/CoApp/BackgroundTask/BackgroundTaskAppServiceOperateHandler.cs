/*
 * Forwards messages from background tasks to the execute-item handler. On initialization it
 * subscribes to the task manager's created and removed events, attaching a MessageReceived handler
 * to each new task item and detaching it on removal. Dispose undoes only the manager-level
 * subscriptions.
 */
using Microsoft.Extensions.Logging;
using Priravio.AppService;
using Priravio.CoApp;
using Priravio.CoApp.BackgroundTask;
using Priravio.Event;

namespace VeltaZa.CoApp.BackgroundTask;

internal class BackgroundTaskAppServiceOperateHandler : IApplicationInitializer, IDisposable
{
    private IBackgroundTaskManager _taskManager;
    private readonly BackgroundTaskExecuteItemHandler _executeItemHandler;
    private ILogger<BackgroundTaskAppServiceOperateHandler> _logger;

    public BackgroundTaskAppServiceOperateHandler(IBackgroundTaskManager taskManager, BackgroundTaskExecuteItemHandler executeItemHandler, ILogger<BackgroundTaskAppServiceOperateHandler> logger) {
        _taskManager = taskManager;
        _executeItemHandler = executeItemHandler;
        _logger = logger;
    }

    public Task InitializeAsync(IApplicationBuilder app) {
        // Only task items created after this subscription get a message handler; items that
        // already exist are not hooked here.
        _taskManager.TaskCreated += OnTaskCreated;
        _taskManager.TaskRemoved += OnTaskRemoved;
        return Task.CompletedTask;
    }

    private void OnTaskCreated(object? sender, BackgroundTaskCreatedEventArgs e) {
        e.TaskItem.MessageReceived += OnMessageReceived;
    }

    private void OnTaskRemoved(object? sender, BackgroundTaskRemovedEventArgs e) {
        // Reaches the item through the creation args carried by the removal event, detaching the
        // same delegate added in OnTaskCreated.
        e.CreatedArgs.TaskItem.MessageReceived -= OnMessageReceived;
    }

    private void OnMessageReceived(object? sender, BackgroundTaskMessage e) {
        // Messages whose Message is null are dropped before reaching the execute handler.
        if(e.Message == null) {
            return;
        }

        // The sender is cast to the raising task item, so a sender of any other type throws
        // InvalidCastException.
        var taskItem = (BackgroundTaskItem)sender!;
        Handle(taskItem, in e);
    }

    public void Handle(BackgroundTaskItem taskItem, in BackgroundTaskMessage message) {
        _executeItemHandler.Handle(taskItem, message, null);
    }

    public void Dispose() {
        // After this, later TaskRemoved events are not seen, so per-item handlers still attached
        // stay attached.
        _taskManager.TaskCreated -= OnTaskCreated;
        _taskManager.TaskRemoved -= OnTaskRemoved;
    }
}
