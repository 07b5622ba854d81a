/*
 * Fluent NHibernate mapping for any ITaskState type: turns off lazy loading and maps the six
 * counter properties.
 */
using FluentNHibernate.Mapping;

namespace gh;

internal class TaskStateMap<TState> : ClassMap<TState> where TState : ITaskState
{
    public TaskStateMap()
    {
        Not.LazyLoad();
        Map(m => m.DoneCount);
        Map(m => m.FailCount);
        Map(m => m.ProcessingDoneCount);
        Map(m => m.ProcessingFailCount);
        Map(m => m.RemainCount);
        Map(m => m.TotalCount);
    }
}
