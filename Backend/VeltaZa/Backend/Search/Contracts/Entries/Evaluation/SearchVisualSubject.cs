/*
 * Describes a visual subject in a query by id and kind, with optional display name, match mode and
 * similarity threshold.
 */
namespace VeltaZa.Backend.Search.Contracts.Entries.Evaluation;

class SearchVisualSubject
{
    public required string Id { get; set; }
    public required SearchVisualSubjectKind Kind { get; set; }
    public string? DisplayName { get; set; }
    public SearchVisualMode SearchMode { get; set; }
    public float? SimilarityThreshold { get; set; }
}
