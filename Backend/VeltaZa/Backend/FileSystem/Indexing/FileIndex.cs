/*
 * Groups mapped file-system nodes with their source and info as index records, removes their
 * Lucene documents by node id, and logs the removal as a flushed index command. Statistics updates
 * for deletions are optional, and their failures are only logged.
 */
using Lucene.Net.Index;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Common;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem.Indexing;

internal sealed class FileIndexRecord
{
    public required FileSystemNodeMmap FileSystemNode { get; init; }

    public required FileSystemMmap Source { get; init; }

    public required FileNodeInfo Info { get; init; }
}

internal sealed class ChangeIndexHandler(IndexingContext context) : IIndexRecordHandler
{
    public async Task ExecuteAsync(IReadOnlyList<FileIndexRecord> indexRecords)
    {
        // One id term is built per record, so the whole batch is removed in a single
        // DeleteDocuments call.
        var terms = indexRecords.Select(GetIdTerm).ToArray();

        context.GetIndex().GetWriter().DeleteDocuments(terms);
        // Only the first record's source id goes into the command, so the list must not be empty.
        await context.GetIndex().RecordAsync(
            new IndexCommand("ChangeDelete", indexRecords[0].Source.Id),
            flush: true,
            forceFlushIndex: true);
    }

    private Term GetIdTerm(FileIndexRecord record)
    {
        return context.Terms.CreateIdTerm(record.FileSystemNode.Id);
    }
}

internal sealed class DeleteIndexHandler(
    IFileSystemDeleteHandler[] handlers,
    IIndexRecordHandler indexRecordHandler,
    IndexStatisticsService? indexStatistics,
    IndexingOperationExecutor operationExecutor,
    ILogger<DeleteIndexHandler> logger)
{
    /// <summary>
    /// When no statistics service is present, nothing happens. An exception from the count update
    /// is logged and swallowed, so the caller never sees it.
    /// </summary>
    private async Task DecreaseDeleteCountAsync(FileSystemMmap source, int count)
    {
        if (indexStatistics is null)
        {
            return;
        }

        try
        {
            await indexStatistics.UpdateCountsAsync(source, null, count);
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Failed update delete index count for source {SourceId}", source.Id);
        }
    }
}
