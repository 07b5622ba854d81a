namespace VeltaZa;

/// <summary>
/// How strong the evidence for a search result is (SearchEvidenceKind).
/// </summary>
internal enum SearchEvidenceKind
{
    HighConfidence = 0,

    /// <summary>The file has the tag searched for.</summary>
    RecognitionTag = 1
}
