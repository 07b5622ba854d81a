using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeltaZa.Backend.AI.Semantic;

/// <summary>
/// Writes the embedded text spans of items into the span table and deletes them by span, item or source.
/// </summary>
internal interface ITextSpanIndexer<TKnowledge> where TKnowledge : IKnowledge
{
    /// <summary>Replaces the spans of the batch's items by the batch's spans.</summary>
    Task IndexAsync(TextSpanBatch batch);

    Task DeleteKnowledgeAsync(string knowledgeId);

    Task<int> DeleteAsync(params IEnumerable<string> ids);

    Task<int> DeleteSourcesAsync(params IEnumerable<string> sourceIds);

    Task<int> DeleteAsync<TItem>(TItem item) where TItem : IKnowledge;
}
