using VeltaZa.Backend.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A keyword of a query: its text, the fields it is searched in, how it is matched and how it joins the others.
/// </summary>
internal class SemanticTaggingMatchSet
{
    public string? Text { get; set; }

    public string[] FieldNames { get; set; } = [];

    public RecognitionTagSearchMode SearchMode { get; set; }

    public SearchOccurrence Occur { get; set; }
}
