internal partial class ScheduledTask<TResult> {
    private readonly System.Threading.Tasks.TaskCompletionSource<TResult> resultSource;
}
