namespace Priravio.Event;

/// <summary>
/// The event bus on the background-task notification queue (BackgroundTaskNotifier): each event goes to the clients' hub in order.
/// </summary>
internal class EventBus : IEventBus
{
    private readonly BackgroundTaskNotifier _queue;

    public EventBus(BackgroundTaskNotifier queue) {
        _queue = queue;
    }

    public void Queue(string method, object[] args) {
        _queue.Publish(method, args.Length == 1 ? args[0] : args);
    }
}
