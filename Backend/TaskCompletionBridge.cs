/// <summary>
/// 将任务的结果、异常或取消转交给 TaskCompletionSource
/// </summary>
internal static class TaskCompletionBridge {
    public static System.Threading.Tasks.TaskCompletionSource<TResult> FromTask<TResult>(System.Threading.Tasks.Task<TResult> task) {
        var source = new System.Threading.Tasks.TaskCompletionSource<TResult>();
        Forward(source, task);
        return source;
    }
    public static void Forward<TResult>(System.Threading.Tasks.TaskCompletionSource<TResult> source, System.Threading.Tasks.Task<TResult> task) {
        task.ContinueWith(t => {
            if (t.IsCanceled) {
                source.TrySetCanceled();
            } else if (t.IsFaulted) {
                source.TrySetException(t.Exception!.InnerExceptions);
            } else {
                source.TrySetResult(t.Result);
            }
        }, System.Threading.Tasks.TaskContinuationOptions.ExecuteSynchronously);
    }
}
