namespace Priravio.Event;

/// <summary>
/// The event bus on the background-task notification queue (gh_eval_g5): each event goes to the clients' hub in order.
/// </summary>
internal class EventBus : IEventBus
{
    private readonly gh_eval_g5 _queue;

    public EventBus(gh_eval_g5 queue) {
        _queue = queue;
    }

    public void Queue(string method, object[] args) {
        _queue.eval_a(method, args.Length == 1 ? args[0] : args);
    }
}
