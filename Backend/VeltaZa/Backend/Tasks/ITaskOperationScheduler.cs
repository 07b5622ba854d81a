namespace VeltaZa.Backend.Tasks;

/// <summary>Starts a background task (the task runner TaskRunner).</summary>
internal interface ITaskOperationScheduler
{
    void Schedule<TResult>(TaskOperation<TResult> task);
}
