namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// An item that belongs to a source.
/// </summary>
public interface ISourceBound
{
    string SourceId { get; }
}
