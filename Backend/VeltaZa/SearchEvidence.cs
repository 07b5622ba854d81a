namespace VeltaZa;

/// <summary>
/// Why a file is a search result (SearchEvidence): the recognized tags that matched.
/// </summary>
internal class SearchEvidence
{
    public SearchEvidenceKind Kind { get; set; }

    public SearchEvidenceTag[] RecognitionTags { get; set; }
}
