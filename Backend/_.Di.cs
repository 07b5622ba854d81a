/// <summary>
/// Pairs a result-producing task with a string label; neither changes after construction.
/// </summary>
internal class NamedTask<TResult>
{
    public readonly System.Threading.Tasks.Task<TResult> Task;
    public readonly string Name;

    public NamedTask(System.Threading.Tasks.Task<TResult> task, string name)
    {
        Task = task;
        Name = name;
    }
}
