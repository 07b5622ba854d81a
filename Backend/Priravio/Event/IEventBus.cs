namespace Priravio.Event;

/// <summary>
/// Queues events for the clients: an event is a method name and its arguments.
/// </summary>
internal interface IEventBus
{
    void Queue(string method, object[] args);
}
