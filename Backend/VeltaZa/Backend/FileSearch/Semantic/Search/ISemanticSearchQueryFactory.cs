using VeltaZa.Backend.Search.Query;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// Makes the condition of a semantic query from its keywords; null when there is nothing to look for.
/// </summary>
internal interface ISemanticSearchQueryFactory
{
    Task<SemanticQueryCondition> BuildAsync(IKeywordGroup keywordGroup);
}
