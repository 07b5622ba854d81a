namespace VeltaZa;

/// <summary>
/// A recognized tag given as evidence for a search result (SearchEvidenceTag).
/// </summary>
internal class SearchEvidenceTag
{
    public string Tag { get; set; }

    public float Ratio { get; set; }
}
