namespace VeltaZa.Backend.FileSearch.Indexing.Background;

/// <summary>
/// A queue of background tasks of a kind (registered by <see cref="TaskQueues.Queue{TTask}"/>).
/// </summary>
internal class TaskQueue<TTask>
{
}
