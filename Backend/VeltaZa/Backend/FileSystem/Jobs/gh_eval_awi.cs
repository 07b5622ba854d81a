/*
 * Streams change records one page at a time, after the stored cursor aon, and turns each record
 * into an action paired with its change. Versions for each page's paths are loaded first and
 * reused while converting every change in that page. Changes that convert to no action, that
 * already have an equal or newer version, or whose action has a different change type are passed
 * to eval_a with a reason and collected in a batch instead of being yielded. When that batch
 * fills, a warning is logged and either the caller's callback runs or, if nothing has been yielded
 * yet, the batch is passed to aoa.
 */
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Search.Contracts;
using Collections.Pooled;
using Disruptor;
using Disruptor.Dsl;
using Microsoft.Extensions.Logging;
using NHibernate.Linq;
using Polly;
using Polly.Retry;
using Priravio.Data;
using Priravio.Data.NHibernate;
using Priravio.Startup.Init.ManagedThread;

namespace VeltaZa.Backend.FileSystem.Jobs;

internal partial class gh_eval_awi : IDisposable
{
    async IAsyncEnumerable<gh_eval_a4y> eval_a(
        Func<Task>? onCancelledBatchFull,
        [EnumeratorCancellation] CancellationToken cancellationToken)
    {
        // lastId copies the cursor for the count query, while the paging loop reads aon itself
        // because it moves forward as changes are read.
        var lastId = aon;
        var existingCount = eval_a(aor).Where(x => x.Id > lastId).Count();
        anz.LogInformation("ExitingChange Count: {Count}", existingCount);
        if (existingCount == 0)
            yield break;

        var cancelledCount = 0;
        var cancelledBatch = new List<gh_eval_a3x>(100);
        var yieldedCount = 0;

        while (true)
        {
            // Each page holds up to 100 changes after the cursor, in Id order, and an empty page
            // ends the stream.
            List<gh_eval_a3x> changes = await eval_a(aor)
                .Where(x => x.Id > aon)
                .OrderBy(x => x.Id)
                .Take(100)
                .ToListAsync(cancellationToken);
            if (changes == null || changes.Count <= 0)
                break;

            using PooledList<string> paths = changes
                .Where(x => x.Path is not null)
                .Select(x => x.Path!)
                .ToPooledList();

            List<gh_eval_awk> versions = await aoc.eval_b(paths);

            foreach (gh_eval_a3x change in changes)
            {
                // The cursor moves before any skip, so a failed or rejected change is not read
                // again by a later page.
                aon = change.Id;
                if (change.Status == gh_eval_a38.Cancelled)
                    continue;

                // The full-batch check runs before the current change is handled, so a batch of
                // 100 is only handled once another change that is not already cancelled arrives.
                if (cancelledBatch.Count == 100)
                {
                    anz.LogWarning("ManyChangeCancelled Count: {Count}", cancelledCount);
                    if (onCancelledBatchFull is not null)
                    {
                        await onCancelledBatchFull();
                    }
                    else if (yieldedCount == 0)
                    {
                        // Without a callback, aoa receives the batch only before the first yield,
                        // and later full batches are just cleared.
                        aoa.qu();
                        foreach (gh_eval_a3x cancelled in cancelledBatch)
                            aoa.qt(cancelled);
                    }
                    cancelledBatch.Clear();
                }

                gh_eval_a3o? action;
                try
                {
                    action = await eval_b(change, versions);
                }
                catch (Exception ex)
                {
                    anz.LogError(
                        ex,
                        "ErrorToChangeAction ChangeType:{ChangeType} Path:{Path}, NewPath:{NewPath}",
                        change.ChangeType,
                        change.Path, change.NewPath);
                    // A change that fails to convert is logged and dropped without joining the
                    // cancelled batch.
                    continue;
                }

                if (action is null)
                {
                    eval_a(change, change.ChangeType == gh_eval_a4j.Created ? "FileCreatedAndRemoved" : null);
                    cancelledBatch.Add(change);
                    cancelledCount++;
                    continue;
                }

                gh_eval_awk? version = action.eval_o();
                // For example, a change with FileVersion 5 is rejected when Version is 4 and
                // LatestVersion is 5, since 5 >= 5.
                if (version is not null
                    && (version.Version >= change.FileVersion || version.LatestVersion >= change.FileVersion))
                {
                    eval_a(change, "FileHasNewerVersion/LatestVersion");
                    cancelledBatch.Add(change);
                    cancelledCount++;
                    continue;
                }

                if (action.ChangeType != change.ChangeType)
                {
                    eval_a(change, null);
                    cancelledBatch.Add(change);
                    continue;
                }

                yieldedCount++;
                // A null EffectCount is passed on as 0.
                yield return new gh_eval_a4y(action, change, change.EffectCount ?? 0);
            }
        }
    }
}
