using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Priravio;

/// <summary>Starts one task per item on the thread pool, all at once.</summary>
public static class ParallelTasks
{
    public static Task<TResult>[] ConvertAll<T, TResult>(IReadOnlyList<T> items, Func<T, Task<TResult>> convert)
    {
        var tasks = new Task<TResult>[items.Count];
        for (var i = 0; i < items.Count; i++)
        {
            var item = items[i];
            tasks[i] = Task.Run(() => convert(item));
        }
        return tasks;
    }
}
