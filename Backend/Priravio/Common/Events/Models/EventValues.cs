/*
 * Holds a list of EventValue<T> entries that starts empty and is never replaced.
 */
namespace Priravio.Common.Events.Models
{
    public class EventValues<T>
        where T : EventAttribute
    {
        public IConcurrentList<EventValue<T>> Values { get; } = new ConcurrentList<EventValue<T>>();
    }
}
