/*
 * Walks a volume's directory tree and stores each file system entry as a node row, in batches of
 * 200 through one session. HandleAsync drives the walk, resuming from the fetch state's directory
 * stack, filling a reused buffer counted by _batchCount and passing full buffers to
 * BulkInsertAsync, which commits each in its own read-committed transaction. If a batch breaks a
 * primary key, it is rolled back and retried node by node, and rows already stored under the same
 * path are reused. Between batches the loop checks deletion, cancellation and pause, and backs off
 * while others wait for disk access.
 */
using System.ComponentModel;
using System.Data;

using Microsoft.Extensions.Logging;

using NHibernate;
using NHibernate.Linq;

using Priravio.Diagnostics;

using VeltaZa.Backend.FileSystem;

namespace VeltaZa.Backend.FileSystem.Setup;

[DisplayName("FileSystemSetup")]
internal partial class FileSystemObjectSetupHandler
{
    private FileVolume _fileVolume;

    private FetchState _fetchState;

    private IBackgroundTaskAccessor _taskAccessor;

    private IFetchStateAppService _fetchStateAppService;

    private ISession _session;

    private readonly FileTypeService _fileTypeService;

    private readonly FileTreeService _fileService;

    private readonly DatabaseHelper _databaseHelper;

    private readonly ILogger _logger;

    private PauseController _pauseController;

    private DiskAccessPool _diskAccessPool;

    /// <summary>
    /// Running totals across all batches of one run, returned by HandleAsync; nodes that already
    /// existed during a one-by-one retry count as added.
    /// </summary>
    private int _addedCount;

    private int _failedCount;

    /// <summary>
    /// Fill level of the batch buffer, shared by HandleAsync and BulkInsertAsync; BulkInsertAsync
    /// resets it to 0 in its finally block, even when it rethrows.
    /// </summary>
    private int _batchCount;

    private FileQueryService _fileQueryService;

    public FileSystemObjectSetupHandler(
        FileVolume fileVolume,
        FetchState fetchState,
        IBackgroundTaskAccessor taskAccessor,
        ISession session,
        IFetchStateAppService fetchStateAppService,
        FileTreeService fileService,
        FileTypeService fileTypeService,
        DatabaseHelper databaseHelper,
        ILogger logger,
        PauseController pauseController,
        FileQueryService fileQueryService,
        DiskAccessPool diskAccessPool)
    {
        _fetchStateAppService = fetchStateAppService;
        _fileVolume = fileVolume;
        _fetchState = fetchState;
        _session = session;
        _taskAccessor = taskAccessor;
        _fileService = fileService;
        _fileTypeService = fileTypeService;
        _databaseHelper = databaseHelper;
        _logger = logger;
        _pauseController = pauseController;
        _fileQueryService = fileQueryService;
        _diskAccessPool = diskAccessPool;
    }

    /// <summary>
    /// Returns (0, 0) without touching the session when the fetch state is already completed;
    /// otherwise returns the added and failed counts of this run only.
    /// </summary>
    public async Task<(int added, int failed)> HandleAsync()
    {
        BackgroundTask task = _taskAccessor.GetCurrent();
        task.ThrowIfCanceled();

        FileVolume fileVolume = _fileVolume;
        ISession session = _session;
        FetchState fetchState = _fetchState;
        if (fetchState.Status == ProcessStatus.Completed)
            return (0, 0);

        const int batchSize = 200;
        // The batch size is one above the 200 nodes each insert persists.
        session.SetBatchSize(batchSize + 1);
        try
        {
            // With manual flush, pending changes reach the database only through explicit flushes;
            // an exception from setting the mode is swallowed and the session keeps its previous
            // mode.
            session.FlushMode = FlushMode.Manual;
        }
        catch (Exception)
        { }

        Assertion.Assert(fetchState.DirectoryStack is { Count: > 0 });
        // A state already in progress is a resumed fetch and keeps its stored directory stack; a
        // new one is started and flushed so its status is saved before enumeration begins.
        if (fetchState.Status < ProcessStatus.InProgress)
        {
            fetchState.Start();
            Assertion.Assert(fetchState.Status == ProcessStatus.InProgress);
            await session.FlushAsync();
        }

        VolumeInfo volume = fileVolume.Volume;
        DirectoryInfo directoryInfo = new DirectoryInfo(fileVolume.Directory);
        DirectoryStack directoryStack = fetchState.DirectoryStack;
        FetchProgress progress = new FetchProgress(fetchState, directoryStack);

        using FileTreeDirectoryEnumerator directoryEnumerator = _fileService.EnumerateDirectory(volume, directoryInfo, fileVolume.Id);
        directoryEnumerator.Initialize(_logger, progress);
        _batchCount = 0;
        FileTreeNode[] batchFiles = new FileTreeNode[batchSize];

        using Lease<DiskAccess> lease = await _diskAccessPool.AcquireAsync();
        while (directoryEnumerator.MoveNext())
        {
            FileSystemInfo fileSystemInfo = directoryEnumerator.Current.FileSystemInfo;
            string fullName = fileSystemInfo.FullName;

            // Any path longer than 500 characters is logged, reported on the task and skipped, so
            // it never enters a batch.
            if (fullName.Length > 500 || fullName.Length > 755)
            {
                _logger.LogError("文件路径 {Path} 超出最大长度限制", fullName.ToDisplayPath());
                task.ReportError($"文件路径 {fullName} 超出最大长度限制");
                continue;
            }

            // A symbolic link directory is reported but still added as a node.
            if (fileSystemInfo is DirectoryInfo directory && FileSystemHelper.IsSymbolicLink(directory))
                task.ReportError($"发现软连接文件夹 {fullName}");

            batchFiles[_batchCount] = CreateNode(fileSystemInfo, fileVolume);
            _batchCount++;
            // Deletion, cancellation, pause and throttling are checked only once per full batch of
            // 200 entries.
            if (_batchCount != batchSize)
                continue;

            if (fileVolume.IsDeleted())
                throw task.ReportError("由于删除操作引发的取消");

            if (task.IsCancellationRequested)
                throw task.CreateCanceledException();

            if (_pauseController.IsPaused)
                await _pauseController.WaitWhilePausedAsync();

            await BulkInsertAsync(batchFiles, _batchCount, progress);
            task.Heartbeat();

            // With 3 callers waiting for disk access the loop sleeps 1500 ms; with 0 or 1 waiting
            // it does not sleep.
            int waitingCount = _diskAccessPool.GetStatistics().GetWaitingCount();
            if (waitingCount > 1)
                await Task.Delay(500 * waitingCount);
        }

        // Inserts the remainder: 450 entries give two full batches here in the loop and a final
        // batch of 50.
        if (_batchCount > 0)
            await BulkInsertAsync(batchFiles, _batchCount, progress);

        // The completed status is flushed before the notification is sent.
        fetchState.Complete();
        Assertion.Assert(fetchState.Status == ProcessStatus.Completed);
        await session.FlushAsync();
        await _fetchStateAppService.NotifyStateAsync(fetchState, fileVolume);
        return (_addedCount, _failedCount);
    }

    /// <summary>
    /// Checks cancellation before each transaction so a canceled task opens no new batch.
    /// </summary>
    private ITransaction Transaction_()
    {
        _taskAccessor.GetCurrent().ThrowIfCanceled();
        return _session.BeginTransaction(IsolationLevel.ReadCommitted);
    }

    private async Task BulkInsertAsync(FileTreeNode[] batchFiles, int batchCount, FetchProgress progress)
    {
        using ITransaction transaction = Transaction_();
        try
        {
            Persist(batchFiles, batchCount);
            await SaveChangesAsync("CommitBatch", progress, transaction);
            // Evicting committed nodes stops the session from holding every node of the walk.
            Evict(_session, batchCount, batchFiles);
            _addedCount += batchCount;
        }
        catch (Exception e)
        {
            // Only primary key violations fall back to single inserts; any other error is logged
            // and rethrown after rollback.
            await RollbackAsync(transaction);
            if (!IsTableConstraint(e))
            {
                _logger.LogError(e, "BulkInsert fail: {ErrorType}, {Message}", ErrorType(e), e.InnerException?.Message ?? e.Message);
                throw;
            }

            _logger.LogWarning(e, "BulkInsert fail: {ErrorType}, {Message}, fallback to InsertOneByOne", ErrorType(e), e.InnerException?.Message ?? e.Message);
            // The nodes from the failed persist are evicted so the next save does not flush them
            // again.
            Evict(_session, batchCount, batchFiles);
            List<Exception> exceptions = await InsertOneByOne(batchCount, batchFiles);
            if (exceptions.Count == batchCount)//所有操作均失败
                throw new AggregateException("InsertOneByOne all failed " + string.Join("\r\n", batchFiles.Take(batchCount).Select(x => x.Path.ToDisplayPath())), exceptions);

            await SaveChangesAsync("SaveStateAfterOneByOne", progress);
            // With 200 nodes and 3 single-insert failures, 3 are added to the failed count and 197
            // to the added count.
            _failedCount += exceptions.Count;
            _addedCount += batchCount - exceptions.Count;
        }
        finally
        {
            _batchCount = 0;
            Evict(_session, batchCount, batchFiles);
            transaction.Dispose();
        }
    }

    private void Persist(FileTreeNode[] batchFiles, int count)
    {
        for (var index = 0; index < count; index++)
            _session.Persist(batchFiles[index]);
    }

    private static void Evict(ISession session, int count, FileTreeNode[] batchFiles)
    {
        for (var index = 0; index < count; index++)
            session.Evict(batchFiles[index]);
    }

    private string? ErrorType(Exception ex)
    {
        if (IsTableConstraint(ex))
            return "FileSystemTableConstraint";

        return null;
    }

    private bool IsTableConstraint(System.Exception ex) => _databaseHelper.IsPrimaryKeyConstraint(ex);

    /// <summary>
    /// Returns true when no transaction is active or rollback succeeds, and false when rollback
    /// throws.
    /// </summary>
    private async Task<bool> RollbackAsync(ITransaction transaction)
    {
        if (transaction is not { IsActive: true })
            return true;

        try
        {
            await transaction.RollbackAsync();
            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    private async Task<List<Exception>> InsertOneByOne(int count, FileTreeNode[] batchFiles)
    {
        // The batch size is lowered to 1 so each save goes out as its own statement; the old value
        // is restored before returning.
        int batchSize = _session.GetSessionImplementation().Batcher.BatchSize;
        _session.SetBatchSize(1);
        List<Exception> exceptions = new List<Exception>();

        // Existing rows are looked up in chunks of 500 nodes; a node whose path matches a stored
        // row is replaced in the buffer by that row and not inserted.
        List<FileTreeNode> existingFiles = await batchFiles.Take(count).AsQueryable()
            .SelectInBatches<FileTreeNode>(FindExistingAsync, 500)
            .CollectAsync();

        for (var i = 0; i < count; i++)
        {
            var batchFile = batchFiles[i];
            var existingFile = existingFiles.FirstOrDefault(c => c.Path == batchFile.Path);
            if (existingFile != null)
            {
                batchFiles[i] = existingFile;
                continue;
            }

            try
            {
                await _session.SaveAsync(batchFile);
                await SaveChangesAsync();
            }
            catch (Exception e)
            {
                exceptions.Add(e);
                // A failed node is evicted so later flushes in this loop do not retry it.
                _session.Evict(batchFile);
                _logger.LogError(e, "Error InsertOneByOne {Path}", batchFile.Path.ToDisplayPath());
            }
        }

        _session.SetBatchSize(batchSize);
        return exceptions;
    }

    private async Task<IEnumerable<FileTreeNode>> FindExistingAsync(IList<FileTreeNode> files)
    {
        return await _fileQueryService.FindExistingAsync<FileTreeNode>(files);
    }

    /// <summary>
    /// The Find overloads match a node by directory and name, splitting a full path first; each
    /// returns null when nothing matches.
    /// </summary>
    private static Task<FileTreeNode> FindAsync(string path, IDataQuery query)
    {
        FileSystemHelper.SplitPath(path, out string directory, out string name);
        return query.Query<FileTreeNode>().FirstOrDefaultAsync(x => x.Directory == directory && x.Name == name);
    }

    private static Task<FileTreeNode> FindAsync(string directory, string name, IDataQuery query)
    {
        return query.Query<FileTreeNode>().FirstOrDefaultAsync(x => x.Directory == directory && x.Name == name);
    }

    private static FileTreeNode Find(string path, IDataQuery query)
    {
        FileSystemHelper.SplitPath(path, out string directory, out string name);
        return query.Query<FileTreeNode>().FirstOrDefault(x => x.Directory == directory && x.Name == name);
    }

    private static FileTreeNode Find(string directory, string name, IDataQuery query)
    {
        return query.Query<FileTreeNode>().FirstOrDefault(x => x.Directory == directory && x.Name == name);
    }

    private FileTreeNode CreateNode(FileSystemInfo fileSystemInfo, FileVolume fileVolume)
    {
        return FileTreeNodeFactory.CreateFromFileSystemInfo(fileSystemInfo, _fileTypeService, fileVolume.Id);
    }

    /// <summary>
    /// The assertion requires the fetch state to be attached to the session, so the update is
    /// written with its next flush.
    /// </summary>
    private void UpdateFetchState(FetchProgress progress)
    {
        _fetchState.Update(progress);
        Assertion.Assert(_session.Contains(_fetchState));
    }
}
