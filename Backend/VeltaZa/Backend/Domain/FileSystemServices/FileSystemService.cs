/*
 * Removes a knowledge source's index documents, handler-owned data and folder-synchronizing
 * records, by knowledge id, by directory or by source. The directory and source paths call every
 * delete handler first, logging and swallowing their failures, then delete from the index and
 * finally remove sync records; the batch path deletes index terms before calling the handlers.
 * DeleteSourceDirectory drives a full removal: it waits for related background tasks, runs the
 * context's steps only for a top-level folder, then inside one transaction runs DeleteSource and
 * DeleteDirectory, commits the index and marks the knowledge source Removed.
 */
using System.Data;
using Lucene.Net.Index;
using Microsoft.Extensions.Logging;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FileSystem.Contracts.Models;
using VeltaZa.Indexing.Contracts;
using VeltaZa.Indexing.Contracts.Queries;
using ISession = NHibernate.ISession;

namespace VeltaZa.Backend.Domain.FileSystemServices;

/// <summary>
/// The handler array is checked for null at every use, so the service works with no handlers
/// registered.
/// </summary>
internal class FileSystemService(
    ISession                    dbSession,
    ISourceDirectoryService     sourceDirectoryService,
    IIndexingService            indexingService,
    IBackgroundTaskService      backgroundTaskService,
    IFolderSynchronizingService folderSynchronizingService,

    ILogger<FileSystemService> logger,

    IFileSystemDeleteHandler[] fileSystemDeleteHandlers,
    IIndexTermFactory          indexTermFactory           ) : IFileSystemService
{
    /// <summary>
    /// 批量删除知识文件的索引、同步记录及相关数据
    /// </summary>
    public async Task BatchMarkFromFileRemoveEvent(IList<string> knowledgeIds)
    {
        // 防止 SQRRE 错误
        const int batchSize = 2000;

        // Up to 2000 ids are passed straight through without copying; larger lists are split so no
        // single delete gets more than 2000 ids.
        if (knowledgeIds.Count <= batchSize)
        {
            await this.BatchRemoveKnowledges(knowledgeIds);
            return;
        }

        // For example, 4500 ids give batches starting at 0, 2000 and 4000, with sizes 2000, 2000
        // and 500.
        for (int i = 0; i < knowledgeIds.Count; i += batchSize)
        {
            var batch = knowledgeIds.Skip(i).Take(batchSize).ToArray();
            await this.BatchRemoveKnowledges(batch);
        }
    }

    private async Task BatchRemoveKnowledges(IList<string> knowledgeIds)
    {
        // Each knowledge id becomes a scan-content-id term, and all terms of the batch go to the
        // index in one delete call.
        var terms = knowledgeIds.Select(this.GetScanContentIdTerm).ToArray();
        indexingService.DeleteDocuments(terms);

        if (fileSystemDeleteHandlers != null)
        {
            foreach (var fileSystemDeleteHandler in fileSystemDeleteHandlers)
            {
                // A failing handler is logged and skipped, so the other handlers and the record
                // deletion below still run.
                try
                {
                    await fileSystemDeleteHandler.HandleByKnowledgeIdsAsync(knowledgeIds);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "DeleteSource Call Handler '{HandlerName}' Error: {Message}", fileSystemDeleteHandler.GetType().FullName, ex.Message);
                }
            }
        }

        // Sync records are removed by the same id list only after all handlers have run.
        await FolderSynchronizingRecords.DeleteAsync(DataSession.From(dbSession), knowledgeIds);
    }

    public async Task DeleteDirectory(string directory)
    {
        if (fileSystemDeleteHandlers != null)
        {
            foreach (var fileSystemDeleteHandler in fileSystemDeleteHandlers)
            {
                try
                {
                    await fileSystemDeleteHandler.HandleByDirectoryAsync(directory);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "DeleteSource Call Handler '{HandlerName}' Error: {Message}", fileSystemDeleteHandler.GetType().FullName, ex.Message);
                }
            }
        }

        // Index deletion runs even if some handlers failed, since their errors are only logged.
        await indexingService.DeleteByDirectoryAsync(directory);

        await FolderSynchronizingRecords.DeleteAsync(directory, folderSynchronizingService, DataSession.From(dbSession), logger);
    }

    public async Task DeleteSource(SourceDirectory directory)
    {
        var session = DataSession.From(dbSession);

        if (fileSystemDeleteHandlers != null)
        {
            foreach (var fileSystemDeleteHandler in fileSystemDeleteHandlers)
            {
                try
                {
                    await fileSystemDeleteHandler.HandleBySourceAsync(directory.Id);
                }
                catch (Exception ex)
                {
                    logger.LogError(ex, "DeleteSource Call Handler '{HandlerName}' Error: {Message}", fileSystemDeleteHandler.GetType().FullName, ex.Message);
                }
            }
        }

        // Index documents are removed by source id after the handlers, so handlers still see the
        // source while they run.
        await indexingService.DeleteBySourceAsync(directory.Id);

        await FolderSynchronizingRecords.DeleteAsync(folderSynchronizingService, session, directory, logger);
    }

    /// <summary>
    /// 一次性删除一个源文件夹， 包括相关源文件、段落和索引数据
    /// </summary>
    public async Task<int> DeleteSourceDirectory(SourceDirectory directory, string currentTaskId, DeleteSourceContext context, TaskProgress progress)
    {
        var directoryId      = directory.Id;
        var directoryAbsPath = directory.Directory;
        var parentDirectory  = context.GetParentDirectory();
        // Errors from waiting tasks and from steps are collected here and logged later instead of
        // stopping the removal.
        var retryErrors      = new List<Exception>();

        // 与源文件夹相关的其他后台任务
        var relatedTasks = backgroundTaskService.GetTasks(SourceTaskKeys.ForSource(directoryId))
                                                .Concat(backgroundTaskService.GetTasks(directoryId))
                                                .Where(a => a.Id != currentTaskId)
                                                .Distinct()
                                                .ToList();

        // Tasks are looked up both by the source task key and by the raw directory id, the current
        // task is excluded so it never waits on itself, and Distinct drops a task found by both
        // lookups; only tasks not already in the context are added.
        if (relatedTasks is { Count: > 0 })
        {
            foreach (var relatedTask in relatedTasks)
            {
                if (!context.GetTasks().Contains(relatedTask))
                {
                    context.GetTasks().Add(relatedTask);
                }
            }
        }

        // A TaskCanceledException from waiting is ignored so the removal still goes ahead.
        try
        {
            await WaitRunningTasksAsync(context, retryErrors);
        }
        catch (TaskCanceledException)
        {
        }

        // Steps run only when the context has no parent directory.
        if (parentDirectory == null)
        {
            var steps = context.GetSteps();

            if (steps is { Count: > 0 })
            {
                foreach (var step in steps)
                {
                    // Cancellation is checked before each step and throws out of the method,
                    // unlike step failures, which are collected.
                    progress.GetCancellation().ThrowIfCancellationRequested();

                    try
                    {
                        await step.ExecuteAsync(progress);
                    }
                    catch (Exception ex)
                    {
                        if (!CancellationExceptions.IsCancellation(ex))
                            retryErrors.Add(ex);
                    }
                }
            }
        }

        var session = DataSession.From(dbSession);

        using var transaction = session.BeginTransaction(IsolationLevel.ReadUncommitted);

        // Collected errors are only logged with their index; they do not stop the database work.
        for (int i = 0; i < retryErrors.Count; i++)
        {
            logger.LogError(retryErrors[i], "删除源文件夹 '{Directory}' 时发生错误[{I}]：{Message}", directoryAbsPath, i, ExceptionMessages.Build(retryErrors[i]));
        }

        var knowledgeSourceId = context.GetKnowledgeSource().Id;
        var knowledgeSource   = session.Query<KnowledgeSource>()
                                       .FirstOrDefault(x => x.Id == knowledgeSourceId);

        // A missing knowledge source returns 0 with nothing changed.
        if (knowledgeSource == null)
        {
            logger.LogError("源文件夹不存在或已被移除 '{Directory}'", directoryAbsPath);
            return 0;
        }

        // The directory is looked up in the source directory service's current state; when it is
        // absent there, the knowledge source is still marked Removed and committed, and 0 is
        // returned.
        var sourceDirectory = ((IStateProvider<SourceDirectoryState>)sourceDirectoryService).GetState()
                                                                                            .GetDirectories()
                                                                                            .FirstOrDefault(x => x.Id == directoryId);

        if (sourceDirectory == null)
        {
            logger.LogError("源文件夹不存在或已被移除 '{Directory}'", directoryAbsPath);
            knowledgeSource.Status = KnowledgeSourceStatus.Removed;
            await session.UpdateAsync(knowledgeSource);
            await session.FlushAsync();
            await transaction.CommitAsync();
            return 0;
        }

        // Source-level deletion runs before directory-level deletion, and both finish before the
        // index commit.
        await this.DeleteSource(sourceDirectory);

        await this.DeleteDirectory(sourceDirectory.Directory);

        await indexingService.CommitAsync(new CommitReason("DeleteSourceCompleted"), null);

        knowledgeSource.Status = KnowledgeSourceStatus.Removed;
        await session.UpdateAsync(knowledgeSource);
        await session.FlushAsync();

        await transaction.CommitAsync();

        // 1 means a full removal; both early exits return 0.
        return 1;
    }

    private static async Task WaitRunningTasksAsync(DeleteSourceContext context, List<Exception> errors)
    {
        // A task counts as running unless it is stopped, cancelled, in the Canceled status, or has
        // a running task that is already completed; a task with no running task is still waited
        // on.
        var runningTasks = context.GetTasks()
                                  .Where(a => a is not null)
                                  .Where(a => !a.IsStopped())
                                  .Where(a => !a.GetCancellation().IsCancelled())
                                  .Where(a => a.GetStatus() != TaskStatus.Canceled)
                                  .Where(a => a.GetRunningTask() == null || !a.GetRunningTask().IsCompleted)
                                  .ToArray();

        if (runningTasks is not { Length: > 0 })
            return;

        // All waits are started before any is awaited, then awaited in order; cancellation
        // failures are ignored and any other failure goes into the shared error list.
        var waitTasks = runningTasks.Select(a => a.WaitAsync()).ToArray();

        foreach (var waitTask in waitTasks)
        {
            // A null wait is skipped rather than awaited.
            if (waitTask == null)
                continue;

            try
            {
                await waitTask;
            }
            catch (Exception ex)
            {
                if (!CancellationExceptions.IsCancellation(ex))
                    errors.Add(ex);
            }
        }
    }

    /// <summary>
    /// Term creation is delegated to the factory so deletes match the terms used for scanned
    /// content.
    /// </summary>
    private Lucene.Net.Index.Term GetScanContentIdTerm(string contentId)
    {
        return indexTermFactory.CreateScanContentIdTerm(contentId);
    }
}
