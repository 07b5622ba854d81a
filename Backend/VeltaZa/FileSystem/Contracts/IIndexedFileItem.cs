/*
 * Defines the read-only view of an indexed file and a mutable class that implements it.
 */
namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// Indexed metadata of a file.
/// </summary>
public interface IIndexedFileItem : IIdentifiable, ISourceBound
{
    string Id { get; }
    string Name { get; }

    string Directory { get; }

    string Extension { get; }

    string SourceId { get; }
}

public sealed class IndexedFileItem : IIndexedFileItem
{
    public required string Id { get; init; }

    public required string Name { get; init; }

    /// <summary>
    /// Path is required and settable, but it is not part of IIndexedFileItem, so code using the
    /// interface cannot read it.
    /// </summary>
    public required string Path { get; set; }

    /// <summary>
    /// Directory, Extension and SourceId are optional and may be null.
    /// </summary>
    public string Directory { get; init; }

    public string Extension { get; init; }

    public string SourceId { get; init; }
}
