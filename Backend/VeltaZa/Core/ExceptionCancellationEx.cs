/*
 * Adds an extension that asks ExceptionUtil.Has whether an exception matches a thread-abort or
 * cancellation predicate.
 */
using Priravio.Internal;

namespace VeltaZa.Core;

internal static class ExceptionCancellationEx
{
    public static bool IsCanceled(this Exception ex)
    {
        return ExceptionUtil.Has(ex, (Exception exception) =>
            exception is ThreadAbortException or OperationCanceledException);
    }
}
