/*
 * Resets the image recognition aggregated index state: the public entry fixes the state type and a
 * reason text, and the generic helper logs both before dispatching the request's action to the
 * store.
 */
using Microsoft.Extensions.Logging;
using VeltaZa.IStore;
using VeltaZa.Objects.States;

namespace VeltaZa.AI.ImageRecognition.Jobs;

[DependsOn(typeof(ImageRecognitionModule))]
internal class ResetImageRecognitionIndexJob(IStore store, ILogger<ResetImageRecognitionIndexJob> logger)
    : IResetIndexJob
{
    public async Task ExecuteAsync(ResetImageRecognitionIndexRequest argument) =>
        await ExecuteAsync<ImageRecognitionAggregatedIndexState>(argument, "image recognition aggregated index state");

    private async Task ExecuteAsync<T>(ResetImageRecognitionIndexRequest argument, string reason)
        where T : class, new()
    {
        logger.LogDebug("Startup store init request {StateType} Reason:{Reason}", typeof(T).FullName, reason);
        // The job's own type goes along with the action as its source.
        await store.DispatchAsync<T>(argument.CreateAction(), typeof(ResetImageRecognitionIndexJob));
    }
}
