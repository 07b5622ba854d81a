/*
 * Entity for one embedded text chunk. Both constructors fill KnowledgeId and Sequence from an
 * EmbeddingId, so those two fields agree with the Id they store.
 */
using VeltaZa.Backend.AI.Semantic.Commands;
using VeltaZa.Core.Domain.Entities;
using VeltaZa.Shared;

namespace VeltaZa.Backend.AI.Semantic.Entities;

[Entity]
public class KnowledgeEmbedding : EntityBase<string>
{
    public string? Id { get; set; }

    public string? KnowledgeId { get; set; }

    public int Sequence { get; set; }

    public string? SourceId { get; set; }

    public string? Text { get; set; }

    public KnowledgeEmbedding()
    {
    }

    public KnowledgeEmbedding(EmbeddingId id, string? sourceId, string? text, float[]? data)
    {
        Id = id.Value;
        KnowledgeId = id.KnowledgeId;
        Sequence = id.Sequence;
        SourceId = sourceId;
        Text = text;
    }

    /// <summary>
    /// Rebuilds an EmbeddingId from the raw string, so KnowledgeId and Sequence come from the same
    /// value kept in Id, just as in the constructor that takes an EmbeddingId.
    /// </summary>
    public KnowledgeEmbedding(string id, string? sourceId, string? text, float[]? data)
    {
        Id = id;
        var embeddingId = new EmbeddingId(id);
        KnowledgeId = embeddingId.KnowledgeId;
        Sequence = embeddingId.Sequence;
        SourceId = sourceId;
        Text = text;
    }
}
