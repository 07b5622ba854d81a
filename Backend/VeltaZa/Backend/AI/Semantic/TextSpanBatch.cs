using System.Collections.Generic;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// The text spans of some items (files), embedded: they replace the spans stored for these items.
/// </summary>
internal class TextSpanBatch(IReadOnlyCollection<string> knowledgeIds, IReadOnlyList<TextSpanEmbedding> spans)
{
    public IReadOnlyCollection<string> KnowledgeIds { get; } = knowledgeIds;

    public IReadOnlyList<TextSpanEmbedding> GetSpans() => spans;
}
