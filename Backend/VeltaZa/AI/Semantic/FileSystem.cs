namespace VeltaZa.AI.Semantic;

/// <summary>
/// A file of the file table (<c>tz_FileSystem</c>) that a semantic search result points to.
/// </summary>
internal class FileSystem : VeltaZa.Backend.AI.Semantic.IKnowledge
{
    public string Id { get; set; }

    public string Path { get; set; }

    public string Name { get; set; }

    public string Extension { get; set; }

    public string SourceId { get; set; }
}
