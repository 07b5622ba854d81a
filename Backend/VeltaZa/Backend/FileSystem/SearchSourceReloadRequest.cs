namespace VeltaZa.Backend.FileSystem;

public class SearchSourceReloadRequest
{
    /// <summary>The source whose row changed; empty: all sources.</summary>
    public string? SourceId { get; set; }
}
