namespace VeltaZa.Backend.Tasks;

/// <summary>Starts a background task (the task runner gh_eval_bex).</summary>
internal interface ITaskOperationScheduler
{
    void Schedule<TResult>(TaskOperation<TResult> task);
}
