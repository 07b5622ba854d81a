/*
 * Cleans the application's data directory and reports its total size before and after. A public
 * entry point first releases data-file resources and forces a full garbage collection. A static
 * semaphore then lets only one cleaning run at a time, and a second caller gets a user-friendly
 * error. The core routine removes index metadata for source ids no longer among the repository's
 * sources and optimizes the index. It then deletes the FastChange folder, optionally empties the
 * Log folder, vacuums the database and waits for the directory size to settle.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.ErrorHandling;

internal partial class DataDirectoryCleanAppService
	: AppServiceBase
{
    private readonly NHibernate.ISession _session;
    private readonly ISourceRepository _sourceRepository;
    private readonly IIndexMetadataRepository _indexMetadataRepository;
    private readonly IServiceAccessor<DataFileManager> _dataFileManager;
    private readonly IDataFileCleanAppService _dataFileCleanAppService;
    private readonly IDataFileSourceManager _dataFileSourceManager;
    private readonly IClock _clock;
    private readonly Microsoft.Extensions.Logging.ILogger _logger;
    /// <summary>
    /// Static, so every instance of the service shares one slot; its count drops to 0 while a
    /// cleaning run holds it.
    /// </summary>
    private static readonly System.Threading.SemaphoreSlim _cleanDataDirectoryLock = new System.Threading.SemaphoreSlim(1);

    public DataDirectoryCleanAppService(IServiceProvider serviceProvider,
        NHibernate.ISession session,
        ISourceRepository sourceRepository,
        IIndexMetadataRepository indexMetadataRepository,
        IServiceAccessor<DataFileManager> dataFileManager,
        IDataFileCleanAppService dataFileCleanAppService,
        IDataFileSourceManager dataFileSourceManager,
        IClock clock,
        Microsoft.Extensions.Logging.ILogger<DataDirectoryCleanAppService> logger) : base(serviceProvider)
    {
        _session = session;
        _sourceRepository = sourceRepository;
        _indexMetadataRepository = indexMetadataRepository;
        _dataFileManager = dataFileManager;
        _dataFileCleanAppService = dataFileCleanAppService;
        _dataFileSourceManager = dataFileSourceManager;
        _clock = clock;
        _logger = logger;
    }

    /// <summary>
    /// 清理数据目录
    /// </summary>
    public async System.Threading.Tasks.Task<CleanDataDirectoryOutput> CleanDataDirectory(CleanDataDirectoryInput input)
    {
        // Resources are released and memory compacted before the busy check, so even a rejected
        // call still frees them.
        _dataFileSourceManager.ReleaseResources();
        ForceGC();

        // A held lock means a run is already in progress, so this call fails at once instead of
        // queueing behind it.
        if (IsCleaning())
        {
            throw new UserFriendlyException("上一个清理尚未完成，请等待完成", "DataDirectoryCleaningNotCompleted", null, null, LogLevel.Warning);
        }

        /* 清理前加锁，清理完成后自动解锁，防止多次清理 */
        await _cleanDataDirectoryLock.WaitAsync();
        try
        {
            return await CleanDataDirectoryCore(input);
        }
        finally
        {
            _cleanDataDirectoryLock.Release();
        }
    }

    private static bool IsCleaning()
    {
        return _cleanDataDirectoryLock.CurrentCount == 0;
    }

    /// <summary>
    /// Also reports busy when no cleaning is running but the index metadata repository still holds
    /// at least one entry.
    /// </summary>
    public bool IsBusy()
    {
        if (!IsCleaning())
        {
            return _indexMetadataRepository.Count() > 0;
        }

        return true;
    }

    /// <summary>
    /// 清理数据目录
    /// </summary>
    private async System.Threading.Tasks.Task<CleanDataDirectoryOutput> CleanDataDirectoryCore(CleanDataDirectoryInput input)
    {
        ForceGC();

        string dataDirectory = _dataFileManager.Get().StartupOption.DataDirectory;
        DataDirectorySize st = await GetDataDirectorySize();

        // Reads at most 1000 distinct SourceId terms from the index; the null-conditional
        // operators yield null when no terms come back.
        string[] indexedSourceIds = _indexMetadataRepository.GetTerms("SourceId", 1000)?.Select(x => x.GetText())?.ToArray();
        if (indexedSourceIds != null && indexedSourceIds.Length > 0)
        {
            string[] sourceIds = _sourceRepository.GetState().GetSources().Select(x => x.Id).ToArray();
            // Example: indexed {a, b, c} and configured {a, c} give lost {b}, so only b's index
            // entries are deleted.
            string[] lostSourceIds = indexedSourceIds.Except(sourceIds).ToArray();
            if (lostSourceIds.Length > 0)
            {
                foreach (var lostSourceId in lostSourceIds)
                {
                    await _indexMetadataRepository.DeleteBySourceAsync(lostSourceId);
                    // The metadata version is updated after each source's deletion, once per lost
                    // source id.
                    await MetadataVersionUpdater.UpdateAsync(SessionUnwrapper.Unwrap(_session), lostSourceId);
                }
            }
        }

        // Index optimization runs on a thread-pool thread and is awaited before any files are
        // deleted.
        await Task.Run(OptimizeIndex);

        try
        {
            // Any failure, such as the folder not existing, is ignored, and cleaning continues.
            Directory.Delete(Path.Combine(dataDirectory, "FastChange"), recursive: true); /* fast change */
        }
        catch (Exception)
        {
            /* ignore */
        }

        // A null input is treated as a request to clear the log.
        if (input == null || input.ClearLog)
        {
            string logDirPath = Path.Combine(dataDirectory, "Log");
            try
            {
                Directory.Delete(logDirPath, recursive: true);
            }
            catch (Exception ex)
            {
                _logger.LogInformation(ex, "Error clear log directory '{LogDir}': {Message}", logDirPath, ex.Message);
            }

            try
            {
                // Recreated even if the delete failed, so the Log folder exists afterwards in
                // either case.
                Directory.CreateDirectory(logDirPath);
            }
            catch (Exception ex2)
            {
                _logger.LogError(ex2, "Error re-create log directory '{LogDir}': {Message}", logDirPath, ex2.Message);
            }
        }

        try
        {
            // The timeout is picked at random between 600 and 6399; failures are logged and do not
            // stop the run.
            await _session.CreateSQLQuery("VACUUM FULL FREEZE VERBOSE ANALYZE;")
                .SetTimeout(Random.Shared.Next(600, 6400))
                .ExecuteUpdateAsync();
        }
        catch (Exception ex)
        {
            /* 打印日志，以免VACUUM出现不兼容PostgreSQL的问题 */
            _logger.LogError(ex, "Error optimize database");
        }

        DataDirectorySize st2;
        // Polls once per second until the total size is at most 1.5 times the starting size, e.g.
        // 1000 before means waiting until it is 1500 or less.
        do
        {
            await Task.Delay(1000);
            st2 = await GetDataDirectorySize();
        }
        while (st2.TotalSize > (long)(st.TotalSize * 1.5));

        ForceGC();
        return new CleanDataDirectoryOutput
        {
            BeforeSize = st,
            AfterSize = st2
        };
    }

    /// <summary>
    /// CompactOnce makes the next blocking full collection also compact the large object heap, and
    /// the runtime then resets the setting.
    /// </summary>
    public static void ForceGC()
    {
        GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.CompactOnce;
        GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced, blocking: true, compacting: true);
    }

    private System.Threading.Tasks.Task OptimizeIndex()
    {
        return _indexMetadataRepository.OptimizeAsync(new IndexOperation(nameof(CleanDataDirectory)), null);
    }
}
