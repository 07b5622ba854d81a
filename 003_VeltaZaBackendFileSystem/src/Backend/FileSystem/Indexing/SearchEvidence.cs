namespace VeltaZa;

/// <summary>
/// Why a file is a search result (gh_eval_brs): the recognized tags that matched.
/// </summary>
internal class SearchEvidence
{
    public gh_eval_brr Kind { get; set; }

    public gh_eval_brt[] RecognitionTags { get; set; }
}
