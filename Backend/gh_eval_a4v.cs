/*
 * Applies a change set in batches. The first method does the work only when the change set's
 * eval_h is positive, and its finally block always logs at debug level and passes the completion
 * to eval_a. The batch method goes through the items in order. For each non-null handle it writes
 * the handle, passes eval_i to eval_a with the change set, asks the state for a result and follows
 * up on any non-null result.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

internal partial class gh_eval_a4v : IDisposable
{
    private async Task eval_a(gh_eval_a3h changeSet, gh_eval_asp state, TaskCompletionSource completion)
    {
        try
        {
            // A zero or negative eval_h skips the work, but the finally block still runs.
            if (changeSet.eval_h() > 0)
            {
                await eval_a(changeSet, state);
            }
        }
        finally
        {
            if (bts.IsEnabled(LogLevel.Debug))
            {
                bts.LogDebug("CompleteChangeSet");
            }
            // This sits in the finally block, so it runs even when the awaited work throws, and
            // that exception still propagates afterward.
            eval_a(completion, null);
        }
    }

    private async Task eval_a(gh_eval_a3h changeSet, List<gh_eval_a3j> changes)
    {
        await buf.eval_a(changeSet, changes);
    }

    private async Task eval_a(gh_eval_axl source, gh_eval_asp state, List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>> items, gh_eval_a3h changeSet)
    {
        var scope = gh_eval_aso.eval_a(source, btz.a());
        // The batch gets one more than state.eval_i() plus the item count; for example, eval_i 4
        // with 10 items gives 5 and 10.
        var batch = new gh_eval_arv<gh_eval_awk, gh_eval_ar2>(source, scope, state.eval_i() + 1, items.Count);
        var writer = eval_a(source);

        for (var index = 0; index < items.Count; index++)
        {
            var handle = batch.a(items[index]);
            if (handle == null)
            {
                // An item for which batch.a returns null gets no write and no state call.
                continue;
            }

            // The handle is disposed when its state call and follow-up finish, even if either one
            // throws.
            using (handle)
            {
                await writer.eval_b(handle);
                eval_a(changeSet, handle.eval_i());
                var result = await state.eval_f(handle.eval_i(), changeSet);
                if (result != null)
                {
                    await eval_a(handle, result, writer, state);
                }
            }
        }

        // After the loop, eval_e may return one trailing handle. It is treated like a loop handle,
        // and null means there is nothing left.
        var last = batch.eval_e();
        if (last == null)
        {
            return;
        }

        using (last)
        {
            await writer.eval_b(last);
            eval_a(changeSet, last.eval_i());
            var result = await state.eval_f(last.eval_i(), changeSet);
            if (result != null)
            {
                await eval_a(last, result, writer, state);
            }
        }
    }
}
