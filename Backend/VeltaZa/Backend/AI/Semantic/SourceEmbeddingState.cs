/*
 * Record tying a source id to its embedding status and optional last attempt; the constructor sets
 * only the id.
 */
using VeltaZa.AI.Semantic.State;

namespace VeltaZa.Backend.AI.Semantic;

internal record SourceEmbeddingState
{
    public SourceEmbeddingState(SourceRecordId sourceId)
    {
        SourceId = sourceId;
    }

    public SourceRecordId SourceId { get; init; }
    public SourceEmbeddingStatus Status { get; init; }
    public EmbeddingAttempt? Last { get; init; }
}
