/*
 * Part of ChangeProcessor that applies single change items and runs the loop that flushes queued
 * change batches until the runtime lifetime reports stopping. A failed flush is logged, kept and
 * handed to the next flush call, and failures that come quickly are throttled.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.FileSystem.Files;

internal partial class ChangeProcessor : IDisposable {
  static Task CompleteAsync(ChangeContext context) => Task.CompletedTask;

  /// <summary>
  /// Steps run in order: prepare the context, begin the session, attach the item's target only when
  /// it has one, then save with the given options.
  /// </summary>
  static async ValueTask ApplyAsync(ChangeContext context, ChangeSession session, ChangeItem item, ChangeOptions options) {
    Prepare(context);
    context.Begin(session);
    var target = item.GetTarget();
    if (target != null) context.Attach(target);
    await SaveAsync(context, options);
  }

  async Task ProcessChangesAsync(ChangeRuntime runtime, BlockingCollection<ChangeBatch<ChangeEvent>> queue) {
    ChangeFlushException? failed = null;
    var errorCount = 0;
    var stopwatch = new Stopwatch();

    while (!runtime.GetLifetime().GetState().IsStopping()) {
      stopwatch.Start();
      try {
        await FlushChangesAsync(runtime, queue, failed);
      } catch (Exception ex) {
        if (ex is ChangeFlushException flushException) {
          var entity = flushException.GetFailedEntity();
          if (entity != null) {
            var value = entity.GetEntity();
            logger_.LogError(ex, "ChangeDatabaseFlushError {EntityName}#{Id} {Entity} ", entity.GetEntityName(), entity.GetId(), value != null ? DescribeEntity(value) : null);
          } else {
            logger_.LogError(ex, "ChangeDatabaseFlushError {Changes}", string.Join("\r\n", ((ChangeException<Change>)flushException).GetChanges().Select(change => change.ToString())));
          }
          // The most recent flush failure is passed to the next FlushChangesAsync call.
          failed = flushException;
        } else {
          logger_.LogError(ex, "ChangeHandleError {Type}", ex.GetType().FullName);
        }

        errorCount++;
        // The stopwatch is restarted only here, so it measures time since the last error. An error
        // 10 seconds after the previous one waits a minute before retrying, while one after 45
        // seconds retries at once.
        if (stopwatch.Elapsed.TotalSeconds < 30d) await Task.Delay(TimeSpan.FromMinutes(1));
        stopwatch.Restart();
      }
    }
  }
}
