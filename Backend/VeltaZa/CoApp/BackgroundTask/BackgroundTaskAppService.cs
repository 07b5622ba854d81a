using Priravio.CoApp.BackgroundTask;
using VeltaZa.Backend.Startup;

namespace VeltaZa.CoApp.BackgroundTask;

/// <summary>
/// The background tasks of the application: the startup initialization and the tasks the background-task manager runs,
/// each with its state (waiting, running, paused, completed, cancelled, failed), times and last message.
/// </summary>
internal class BackgroundTaskAppService : ApplicationServiceBase
{
    private readonly IBackgroundTaskManager _taskManager;
    private readonly AppLifetimeManager _appManager;

    public BackgroundTaskAppService(IBackgroundTaskManager taskManager, AppLifetimeManager appManager, IServiceProvider serviceProvider) : base(serviceProvider) {
        _taskManager = taskManager;
        _appManager = appManager;
    }

    public BackgroundTaskStateInfo[] GetBackgroundTasks() {
        return _appManager.GetBackgroundServices().GetTasks()
            .Concat(_taskManager.GetTasks())
            .Select(BackgroundTaskStateInfo.From)
            .ToArray();
    }
}
