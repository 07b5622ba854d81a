/*
 * Requests reindexing of a directory, with a behavior and an optional source id.
 */
namespace VeltaZa.Backend.Search.Contracts.Entries.Reindex;

class ReindexPayload
{
    public required string Directory { get; set; }
    public ReindexBehavior Behavior { get; set; }
    public string? SourceId { get; set; }
}
