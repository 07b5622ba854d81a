using VeltaZa.Backend.Search.Query;

namespace VeltaZa.Backend.FileSearch.Semantic.Search;

/// <summary>
/// What a semantic query looks for: the keywords of its text and the embedding of the text.
/// </summary>
internal record SemanticQueryCondition(IKeywordGroup Keywords, float[] Vector);
