using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Service;

internal partial class FileSystemScanner : IDisposable
{
    /// <summary>
    /// Builds a node for the given filesystem entry, creates its index entry and queues both.
    /// </summary>
    /// <param name="fileSystemInfo">The filesystem entry to add.</param>
    /// <param name="parentRecord">The parent record, if any.</param>
    /// <param name="scanBatch">The batch the entry belongs to.</param>
    /// <param name="pendingEntries">Collection of node and index entry pairs awaiting storage.</param>
    private async ValueTask AddEntryAsync(
        FileSystemInfo fileSystemInfo,
        ParentRecord? parentRecord,
        ScanBatch scanBatch,
        IList<(FileSystemNode node, IndexEntry entry)> pendingEntries)
    {
        // Without a parent record the node gets a null parent id rather than throwing.
        var node = FileSystemNodeFactory.Create(fileSystemInfo, _scanSettings, parentRecord?.Id);
        // Ranked after creation because the index entry below needs the rank.
        var rank = FileSystemNodeRank.Compute(node);
        // Uses the path the factory set on the node, not one read from fileSystemInfo.
        var entry = CreateIndexEntry(scanBatch, node, rank, node.Path, null);
        await QueueEntryAsync(pendingEntries, node, entry, true);
    }
}
