using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.Semantic.Embedding;

/// <summary>
/// The resolve task of a file system change (FileChange is the change item of the change processor): what is at its path
/// now, created or changed files first, then renamed; a deleted path has nothing to resolve.
/// </summary>
internal static class FileChangeExtensions
{
    public static FileResolveTask ToResolveTask(this FileSystemChangeItem change, FileSystemSourceDescriptor descriptor)
    {
        return change.Context switch
        {
            FileSystemChangeType.Deleted => null,
            FileSystemChangeType.Renamed => new FileResolveTask(change.Name, descriptor, 1),
            _ => new FileResolveTask(change.Key, descriptor, 0)
        };
    }
}
