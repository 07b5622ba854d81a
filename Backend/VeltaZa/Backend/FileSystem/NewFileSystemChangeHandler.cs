/*
 * Runs a completed file-change batch on a scheduler, then restarts the scheduler and releases the
 * batch.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

internal partial class NewFileSystemChangeHandler : IDisposable
{
    public async Task BatchEndAsync(Threading.QueueScheduler scheduler, FileChangeBatch batch)
    {
        if (logger.IsEnabled(LogLevel.Debug))
        {
            logger.LogDebug("BatchEndAsync");
        }
        try
        {
            await scheduler.RunBatchAsync(batch);
        }
        finally
        {
            if (logger.IsEnabled(LogLevel.Debug))
            {
                logger.LogDebug("BatchReStartAsync");
            }
            // In finally so the scheduler restarts even when the batch run throws; the exception
            // then propagates and ReleaseBatch is skipped.
            await scheduler.RestartAsync();
        }
        Priravio.Diagnostics.Assertion.Assert(scheduler.Status is Threading.QueueStatus.Running);
        ReleaseBatch(batch);
    }
}
