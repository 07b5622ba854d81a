/*
 * Queues image sources for embedding: each source whose stored embeddings have no matching
 * semantic tag gets a new SourceEmbedding, the new ones are inserted in one batch, and a
 * background job is then enqueued.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using System.Runtime;
using Microsoft.Extensions.DependencyInjection;
using VeltaZa.Backend.AI.Predictor.Abstractions;
using VeltaZa.Core;
using VeltaZa.Core.Abstractions;
using VeltaZa.Core.Hosting.Services;
using VeltaZa.Core.Threading;
using VeltaZa.Core.Utilities;
using VeltaZa.DependencyInjection;
using ImagePredictResult = VeltaZa.AI.ImageRecognition.Predictor.API.V2.ImagePredictResult;

namespace VeltaZa.AI.ImageRecognition;

using Search;
using Predictor;

[Ioc(Type = typeof(ISourceTagProcessor), ServiceLifetime = ServiceLifetime.Singleton)]
[Ioc(Type = typeof(SourceTagProcessor), ServiceLifetime = ServiceLifetime.Singleton)]
class SourceTagProcessor(
    ImageRecognitionBackgroundWorker backgroundWorker,
    ILocalEventBus localEventBus,
    VeltaZaObjectArrayPool<SourceEmbedding> sourceEmbeddingArrayPool,
    ISemanticSearchRepository semanticSearchRepository
)
    : VeltaZaService, ISourceTagProcessor
{
    public async Task<bool> ProcessAsync(params ArraySegment<ImageSourceFile> sources)
    {
        if (sources.Count == 0)
        {
            return false;
        }
        // Only sources that fail the tag check are collected; two entries with the same SourceId
        // in one call are both added, since the check reads stored rows only.
        List<SourceEmbedding> set = new List<SourceEmbedding>();
        foreach (ImageSourceFile model in sources)
        {
            if (!await HasSourceEmbeddingSet(model.SourceId))
                set.Add(new SourceEmbedding(model));
        }
        // False when every source already has tags, so nothing is inserted or enqueued.
        if (set.Count == 0)
        {
            return false;
        }
        await semanticSearchRepository.InsertManySourceEmbedding(set);
        await backgroundWorker.EnqueueAsync(DefaultProcessBackgroundJob.Source);
        return true;
    }

    private async Task<bool> HasSourceEmbeddingSet(IdBinary sourceId)
    {
        // Takes the first tag id of each stored embedding for this source; with no embeddings the
        // set is empty and the check below yields false.
        HashSet<IdBinary> ids = semanticSearchRepository.SourceEmbeddings.Include(x => x.TagsCollection).Where(x => x.SourceId == sourceId)
            .Select(x => x.TagsCollection.SourceTags.First().Id).ToHashSet();

        return await semanticSearchRepository.SourceSemanticTags.AnyAsync(x => ids.Contains(x.Id));
    }


}
