using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// The index side of the change queue (<see cref="IFileSystemChangeBatchProcessor"/>): the watchers' and the change
/// scans' changes are applied to the file index by the source indexer.
/// </summary>
internal class FileSystemChangeIndexProcessor : IFileSystemChangeBatchProcessor
{
    private readonly FileSystemSourceIndexer _indexer;

    public FileSystemChangeIndexProcessor(FileSystemSourceIndexer indexer)
    {
        _indexer = indexer;
    }

    public Task Process(IReadOnlyList<FileSystemChangeItem> changes)
    {
        return _indexer.ApplyAsync(changes);
    }
}
