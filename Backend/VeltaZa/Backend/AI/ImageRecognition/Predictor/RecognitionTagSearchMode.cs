namespace VeltaZa.Backend.AI.ImageRecognition.Predictor;

/// <summary>
/// How a tag is searched, as the flags of a query's keyword (KeywordMatchOptions): as the whole tag (the default), or by
/// meaning (Standard, the keyword's Semantic flag, which the semantic search answers).
/// </summary>
[Flags]
internal enum RecognitionTagSearchMode
{
    Default = 0,
    Standard = 131072
}
