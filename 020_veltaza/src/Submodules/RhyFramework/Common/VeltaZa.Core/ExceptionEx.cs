namespace VeltaZa.Core;

internal static class ExceptionCancellationEx
{
    public static bool IsCanceled(this Exception ex)
    {
        return gh_eval_y0.Has(ex, (Exception exception) =>
            exception is ThreadAbortException or OperationCanceledException);
    }
}
