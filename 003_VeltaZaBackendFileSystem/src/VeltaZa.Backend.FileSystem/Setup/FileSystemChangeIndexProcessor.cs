using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// The index side of the change queue (<see cref="IFileSystemChangeBatchProcessor"/>): the watchers' and the change
/// scans' changes are applied to the file index by the source indexer, and to the files the change scan compares with.
/// </summary>
internal class FileSystemChangeIndexProcessor : IFileSystemChangeBatchProcessor
{
    private readonly FileSystemSourceIndexer _indexer;
    private readonly FileSystemEntryStore _entries;

    public FileSystemChangeIndexProcessor(FileSystemSourceIndexer indexer, FileSystemEntryStore entries)
    {
        _indexer = indexer;
        _entries = entries;
    }

    public async Task Process(IReadOnlyList<FileSystemChangeItem> changes)
    {
        await _indexer.ApplyAsync(changes);
        await _entries.ApplyAsync(changes);
    }
}
