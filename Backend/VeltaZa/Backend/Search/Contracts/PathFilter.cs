namespace VeltaZa.Backend.Search.Contracts;

/// <summary>
/// A folder a search asks for or leaves out, of a source.
/// </summary>
internal class PathFilter
{
    public string? Directory { get; set; }

    public PathFilterBehavior Behavior { get; set; }

    public string? SourceId { get; set; }
}
