namespace VeltaZa.Backend.FileSystem.Models;

/// <summary>
/// State of an indexing outcome.
/// </summary>
public enum IndexingState
{
    Error
}
