using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;

/// <summary>
/// Runs the background tasks' work one piece after another, in the order it is queued.
/// </summary>
interface IBackgroundTaskQueue
{
    Task<T> Enqueue<T>(Func<Task<T>> work);
}
