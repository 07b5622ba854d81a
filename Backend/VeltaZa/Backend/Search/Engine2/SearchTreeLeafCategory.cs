namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// What the leaves under a search tree node ask (SearchTreeQueries.Classify).
/// </summary>
internal enum SearchTreeLeafCategory
{
    Empty,
    LexicalKeywords,
    SemanticRecognitionTags,
    SemanticText,
    ExactVisualSubjects,
    VisualSubjects,
    Mixed
}
