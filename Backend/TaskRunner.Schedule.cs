using VeltaZa.Backend.Tasks;

internal partial class TaskRunner : ITaskOperationScheduler
{
    public void Schedule<TResult>(TaskOperation<TResult> task)
    {
        _ = RunAsync(task, typeof(TResult));
    }
}
