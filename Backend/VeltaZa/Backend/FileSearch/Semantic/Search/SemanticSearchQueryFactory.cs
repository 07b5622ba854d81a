using VeltaZa.Backend.FileSearch.Semantic.Embedding;
using VeltaZa.Backend.Search.Query;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// Embeds the query text with the text embedding generator.
/// </summary>
internal class SemanticSearchQueryFactory(ITextEmbeddingGenerator generator) : ISemanticSearchQueryFactory
{
    public async Task<SemanticQueryCondition> BuildAsync(IKeywordGroup keywordGroup)
    {
        if (keywordGroup is null || keywordGroup.Keywords.Count == 0)
        {
            return null;
        }

        var vectors = await generator.GenerateAsync([keywordGroup.Text]);
        return new SemanticQueryCondition(keywordGroup, vectors[0]);
    }
}
