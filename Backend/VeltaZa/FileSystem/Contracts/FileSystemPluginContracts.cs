/*
 * Declares contracts for file system sources: a change notice, a check run before a source is
 * added, and deletions by source id, directory or a list of ids.
 */
namespace VeltaZa.FileSystem.Contracts;

/// <summary>
/// The values are distinct powers of two, but the enum carries no Flags attribute.
/// </summary>
public enum FileSystemChangeKind
{
    Created = 1,
    Deleted = 2,
    Modified = 4,
    Renamed = 8
}

public sealed class FileSystemChangeContext
{
    public required FileSystemSourceDescriptor Source { get; init; }

    public required FileSystemChangeKind ChangeType { get; init; }

    public required string Path { get; init; }

    /// <summary>
    /// NewPath and FileId are optional, unlike the required source, change kind and path.
    /// </summary>
    public string NewPath { get; init; }

    public string FileId { get; init; }
}

public interface ISourceOperateChecker
{
    Task CheckAdd(SourceOperateCheckContext context);
}

public sealed class SourceOperateCheckContext
{
    public required FileSystemSourceDescriptor Source { get; init; }
}

public interface IFileSystemDeleteHandler
{
    Task<int> HandleBySourceAsync(string sourceId);

    Task<int> HandleByDirectoryAsync(string directory);

    Task<int> HandleByKnowledgeIdsAsync(IList<string> ids);
}
