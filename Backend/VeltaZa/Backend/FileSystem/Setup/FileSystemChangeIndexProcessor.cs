using System.Collections.Generic;
using System.Threading.Tasks;
using VeltaZa.Backend.AI.FaceRecognition;
using VeltaZa.Backend.AI.Semantic;
using VeltaZa.FileSystem.FileChange;

namespace VeltaZa.Backend.FileSystem.Setup;

/// <summary>
/// The index side of the change queue (<see cref="IFileSystemChangeBatchProcessor"/>): the watchers' and the change
/// scans' changes are applied to the file index by the source indexer, to the files the change scan compares with, and to
/// the files' semantic text spans and to their faces.
/// </summary>
internal class FileSystemChangeIndexProcessor : IFileSystemChangeBatchProcessor
{
    private readonly FileSystemSourceIndexer _indexer;
    private readonly FileSystemEntryStore _entries;
    private readonly SemanticIndexingProcessor _semantic;
    private readonly FaceIndexingProcessor _faces;

    public FileSystemChangeIndexProcessor(FileSystemSourceIndexer indexer, FileSystemEntryStore entries, SemanticIndexingProcessor semantic = null,
        FaceIndexingProcessor faces = null)
    {
        _indexer = indexer;
        _entries = entries;
        _semantic = semantic;
        _faces = faces;
    }

    public async Task Process(IReadOnlyList<FileSystemChangeItem> changes)
    {
        await _indexer.ApplyAsync(changes);
        await _entries.ApplyAsync(changes);
        await (_semantic?.ApplyAsync(changes) ?? Task.CompletedTask);
        await (_faces?.ApplyAsync(changes) ?? Task.CompletedTask);
    }
}
