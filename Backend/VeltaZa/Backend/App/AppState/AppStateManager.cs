/*
 * Serves HTTP endpoints that report the backend's startup and health state, and runs a periodic
 * database health check as a background task. GetAppState and GetStartupStatus both build on
 * GetStartupStatusDetail, which first waits for the engine to start through
 * EnsureEngineStartedAsync and then gathers snapshots from several state stores, a scoped
 * maintenance service, the plugins and the background log buffers. The database check samples
 * three entity tables about every minute. On the first failure of a streak it stores a
 * DatabaseExceptionInfo in the shared AppState, and a later successful pass clears it again. The
 * state is changed only through Dispatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics;
using Priravio.Redux;
using VeltaZa.WebApp;
using VeltaZa.Backend.App.AppState.Changes;
using VeltaZa.Backend.App.AppState.Infos;
using VeltaZa.Backend.App.AppState.Volumes;
using VeltaZa.Backend.App.BackgroundTask;
using VeltaZa.Backend.App.BackgroundTask.Infra;
using VeltaZa.Backend.App.Healthy.Checkers;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.FileSystem.MetadataDb;
using VeltaZa.Backend.FileSystem.FileExplorers.Favorites;
using VeltaZa.Backend.FileSystem.FileExplorers.RecentlyRecords;
using VeltaZa.Backend.Usn;
using VeltaZa.Backend.WebApp;
using VeltaZa.Backend.WebApp.Engine;
using VeltaZa.BackgroundTask;

using Task = System.Threading.Tasks.Task;

namespace VeltaZa.Backend.App.AppState;

/// <summary>
/// The base class receives the AppState store and the dispatcher, so State and Dispatch below both
/// work on that one store.
/// </summary>
internal class AppStateManager : BackendWebApiBase<AppState>, IMainAppState, IBackgroundTaskProvider
{
    private readonly IStateStore<DataSourcesStatus> dataSourcesStore;
    private readonly IStateStore<FetchStatus> fetchStatusStore;
    private readonly IndexStateManager indexStateManager;
    private readonly IStateStore<ChangeDetectStatus> changeDetectStatusStore;
    private readonly IBackendEngine engine;
    private readonly SearchBackendHealthChecker healthChecker;
    private readonly VolumeStateManager volumeStateManager;
    private IObjectMapperAccessor mapperAccessor;
    private readonly ISettingProvider<StartupOptionInfo> startupOptionInfoProvider;
    private IStateStore<AppState> appStateStore;
    private ILogger<AppStateManager> logger;
    private readonly IUserNotificationService notificationService;
    private IScopeProvider scopeProvider;
    private IObjectMapper objectMapper;
    private IEnumerable<IBackendPlugin> plugins;
    private IBackgroundTaskLogBuffer[] logBuffers;
    private BackgroundTaskLogBufferProvider backgroundTaskLogBufferProvider;

    public AppStateManager(IBackendEngine engine,
        SearchBackendHealthChecker healthChecker,
        VolumeStateManager volumeStateManager,
        IStateStore<FetchStatus> fetchStatusStore,
        IndexStateManager indexStateManager,
        IStateStore<DataSourcesStatus> dataSourcesStore,
        IStateStore<ChangeDetectStatus> changeDetectStatusStore,
        ISettingProvider<StartupOptionInfo> startupOptionInfoProvider,
        IObjectMapperAccessor mapperAccessor,
        IStateDispatcher dispatcher,
        IMutableStateStore<AppState> appStateStore,
        ILogger<AppStateManager> logger,
        IUserNotificationService notificationService,
        IScopeProvider scopeProvider,
        IObjectMapper objectMapper,
        IEnumerable<IBackendPlugin> plugins,
        BackgroundTaskLogBufferProvider backgroundTaskLogBufferProvider,
        IBackgroundTaskLogBuffer[] logBuffers)
        : base(appStateStore, dispatcher)
    {
        this.engine = engine;
        this.healthChecker = healthChecker;
        this.volumeStateManager = volumeStateManager;
        this.fetchStatusStore = fetchStatusStore;
        this.indexStateManager = indexStateManager;
        this.dataSourcesStore = dataSourcesStore;
        this.changeDetectStatusStore = changeDetectStatusStore;
        this.startupOptionInfoProvider = startupOptionInfoProvider;
        this.mapperAccessor = mapperAccessor;
        this.appStateStore = appStateStore;
        this.logger = logger;
        this.notificationService = notificationService;
        this.scopeProvider = scopeProvider;
        this.objectMapper = objectMapper;
        this.plugins = plugins;
        this.backgroundTaskLogBufferProvider = backgroundTaskLogBufferProvider;
        this.logBuffers = logBuffers;

        // The warning goes to the log buffer provider. The startup and recent entries that
        // provider returns are later merged into the Errors list of the status detail.
        if (RuntimeEnvironmentInfo.Instance.IsServerGC)
        {
            backgroundTaskLogBufferProvider.AddLogEntry(BackgroundTaskLogEntry.Warning("当前为服务器 Server GC 模式，将使用更多内存。", null));
        }
    }


    [HttpGet]
    [HttpPost]
    public async Task<AppStateMapping> GetAppState(ServiceCallContext context)
    {
        // This is a reduced view of the detail. DataSources falls back to an empty array when
        // Sources is null.
        var startupDetail = await this.GetStartupStatusDetail(context);

        return new AppStateMapping
        {
            IsAllCompleted = startupDetail.IsAllCompleted,
            DataSources = startupDetail.Sources?.ToArray() ?? [],
            IsCleaningOrOptimizing = startupDetail.IsCleaningOrOptimizing,
            IsChangeScanProcessing = startupDetail.IsChangeScanProcessing,
            IsUsnSupported = JournalMonitoring.IsCompileWithUsn(),
        };
    }

    [HttpPost]
    [HttpGet]
    public async Task<StartupStatusDetail> GetStartupStatusDetail(ServiceCallContext context)
    {
        // If startup failed or produced trace errors, only StartupState.Exception is filled in.
        // Every other field of the returned detail keeps its default.
        try
        {
            await EnsureEngineStartedAsync();
        }
        catch (Exception ex)
        {
            return new StartupStatusDetail
            {
                StartupState = new EngineStartupState { Exception = ex }
            };
        }

        var volumes = volumeStateManager.Select(VolumeSelectors.SelectVolumes).ToArray();
        var sources = dataSourcesStore.State.Sources;
        var changeDetectStatus = changeDetectStatusStore.State;
        var fetchStatus = fetchStatusStore.State;
        var indexStatus = indexStateManager.State;
        var isAllCompleted = indexStateManager.IsAllCompleted;

        // The scope is disposed when the method returns, so IndexMaintenanceService is resolved
        // anew on each call.
        using var scope = scopeProvider.CreateScope();

        var isCleaningOrOptimizing = scope.Resolve<IndexMaintenanceService>().IsCleaningOrOptimizing;
        var startupTask = engine.GetStartupTask();
        var isStartupFinished = startupTask.IsCompleted;

        // The status is Completed when the task finished without an exception and Failed when it
        // finished with one. While the task is still running, the status is Starting.
        var startupState = new EngineStartupState
        {
            Status = isStartupFinished
                ? startupTask.Exception == null ? EngineStartupStatus.Completed : EngineStartupStatus.Failed
                : EngineStartupStatus.Starting,
            Exception = startupTask.Exception
        };
        var isStopping = healthChecker.IsStopping();
        // The current AppState is mapped onto a fresh AppHealthyState, so the caller gets a copy
        // shaped for health reporting.
        var healthy = objectMapper.Map<AppState, AppHealthyState>(State, new AppHealthyState());

        var allPlugin = PluginInfoCollection.Create(plugins.Select(x => x.GetPluginInfo()));

        // Startup entries come first, then recent ones, and a null list from either call is
        // skipped. Only each entry's Message reaches Errors.
        var logEntries = new List<BackgroundTaskLogEntry>();
        var startupEntries = backgroundTaskLogBufferProvider.GetStartupEntries();
        if (startupEntries != null)
        {
            logEntries.AddRange(startupEntries);
        }

        var recentEntries = backgroundTaskLogBufferProvider.GetRecentEntries();
        if (recentEntries != null)
        {
            logEntries.AddRange(recentEntries);
        }

        var startupOptionInfo = startupOptionInfoProvider.GetValue();

        return new StartupStatusDetail
        {
            Errors = logEntries.Select(x => x.Message).ToList(),
            Sources = sources,
            Volumes = volumes,
            StartupState = startupState,
            IsAllCompleted = isAllCompleted,
            IsCleaningOrOptimizing = isCleaningOrOptimizing,
            IsChangeScanProcessing = changeDetectStatus.IsChangeScanProcessing,
            FetchState = mapperAccessor.GetMapper().From(fetchStatus).To(new FetchStatusMapping()),
            IndexState = indexStatus,
            ChangeDetectState = mapperAccessor.GetMapper().From(changeDetectStatus).To(new ChangeDetectStatusMapping()),
            IsProcessElevated = JournalMonitoring.IsProcessElevated(),
            OSPlatformName = OSUtils.OSPlatformName,
            IsStopping = isStopping,
            ApplicationVersionInfo = ApplicationVersionInfoProvider.GetInfo(),
            StartupOptionInfo = startupOptionInfo,
            Healthy = healthy,
            AllPlugin = allPlugin
        };
    }

    public async Task<StartupStatus> GetStartupStatus(ServiceCallContext context)
    {
        return StartupStatus.From(await GetStartupStatusDetail(context));
    }

    /// <summary>
    /// A null startup result throws "Engine Not Started". A non-empty error list throws with all
    /// messages joined by CRLF. A null error list makes the ?. comparison false, so the result is
    /// returned.
    /// </summary>
    public async Task<EngineStartupResult> EnsureEngineStartedAsync()
    {
        var result = await engine.GetStartupTask();
        if (result == null)
        {
            throw new InvalidOperationException("Engine Not Started");
        }

        var errors = result.TraceObject.Errors;
        if (errors?.Count > 0)
        {
            throw new InvalidOperationException("Engine Startup Fail: " + string.Join("\r\n", errors.Items.Select(x => x.Message)));
        }

        return result;
    }

    /// <summary>
    /// Exactly one descriptor is yielded, whatever the query says.
    /// </summary>
    public async IAsyncEnumerable<BackgroundTaskDescriptor> GetBackgroundTasks(ServiceCallContext context, BackgroundTaskQuery query)
    {
        yield return CreateDatabaseHealthyCheckTask();
    }

    /// <summary>
    /// The schedule is read from the "DatabaseHealthyCheck" setting, and
    /// DatabaseCheckBackgroundTask runs as the task body.
    /// </summary>
    private PeriodicBackgroundTaskDescriptor<int> CreateDatabaseHealthyCheckTask()
    {
        return new PeriodicBackgroundTaskDescriptor<int>("DatabaseHealthyCheckBackgroundTask",
            PeriodicSchedule.FromSetting("DatabaseHealthyCheck"),
            DatabaseCheckBackgroundTask);
    }

    /// <summary>
    /// The three samples share one scope. The first exception stops the rest and propagates to the
    /// loop in DatabaseCheckBackgroundTask.
    /// </summary>
    private async Task CheckDatabaseAsync()
    {
        using (var scope = scopeProvider.CreateScope())
        {
            await QuerySampleAsync<FileMetadataEntity>(scope);
            await QuerySampleAsync<FavoriteEntity>(scope);
            await QuerySampleAsync<RecentlyRecordEntity>(scope);
        }
    }

    private static async Task QuerySampleAsync<TEntity>(IServiceScope scope) where TEntity : class
    {
        var repository = scope.Resolve<IRepository<TEntity>>();

        // Random.Shared.Next(0, n) gives an offset in [0, n), and 0 when n is 0. For example, with
        // 25 rows the offset is 0 to 24, and up to 10 rows are then read from there.
        await repository.Query()
            .Skip(Random.Shared.Next(0, repository.Count()))
            .Take(10)
            .ToArrayAsync();
    }

    /// <summary>
    /// exTaskSource is non-null exactly while this loop has recorded a failure in State.Database
    /// that it has not yet cleared.
    /// </summary>
    private async Task<int> DatabaseCheckBackgroundTask(PeriodicTaskContext context)
    {
        TaskCompletionSource? exTaskSource = null;

        while (!context.StopSignal.IsStopRequested)
        {
            try
            {
                await CheckDatabaseAsync();

                // A successful pass after a recorded failure completes the recovery signal and
                // clears the stored exception.
                if (exTaskSource != null)
                {
                    // 清除健康状态
                    Assertion.Assert(State.Database.LastException is { } lastEx &&
                                     lastEx.Signal == exTaskSource.Task);
                    // The lambda captures the exTaskSource variable itself, which is set to null
                    // on the next line. The local copy keeps the signal the lambda completes.
                    // SetResult runs on the thread pool, so awaiting continuations are not run
                    // inline in this loop.
                    var signal = exTaskSource;
                    _ = Task.Run(() => signal.SetResult());
                    exTaskSource = null;

                    // 更新状态
                    await Dispatch(new ClearDbLastExceptionAction(State.Database.LastException),
                        state => state with { Database = new DatabaseHealthState { LastException = null } },
                        DispatchMode.Default);
                }
            }
            catch (Exception ex)
            {
                // An exception that arrives while stopping is not recorded, and the task ends with
                // 0.
                if (context.StopSignal.IsStopRequested)
                {
                    return 0;
                }

                // 数据库异常
                if (State.Database.LastException == null)
                {
                    logger.LogError(ex, "DatabaseHealthyCheck Fail: {Message}", ex.Message);

                    try
                    {
                        // When the health checker returns true, the check runs again at once.
                        // Success logs Ok, and continue skips the delay. A failed recheck is
                        // swallowed and falls through to recording the failure.
                        if (await healthChecker.NotifyDatabaseErrorAsync(ex))
                        {
                            try
                            {
                                await CheckDatabaseAsync();
                                logger.LogInformation("DatabaseHealthyCheck Ok");
                                continue;
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    catch (Exception notifyEx)
                    {
                        // A failing notification is only logged, and the failure is still recorded
                        // below.
                        logger.LogError(notifyEx, "NotifyDatabaseErrorAsync Fail: {Message}", notifyEx.Message);
                    }

                    // The signal's Task is stored in state alongside the exception, so other code
                    // can await the recovery that completes it.
                    exTaskSource = new TaskCompletionSource();
                    var last = new DatabaseExceptionInfo(ex, exTaskSource.Task);

                    // FailCount is incremented from the current state. For example, 0 after a
                    // clear becomes 1.
                    await Dispatch(new StoreDbLastExceptionAction(last),
                        state => state with
                        {
                            Database = new DatabaseHealthState
                            {
                                LastException = last,
                                FailCount = state.Database.FailCount + 1
                            }
                        },
                        DispatchMode.Default);

                    await notificationService.ShowErrorAsync("数据库健康状态检查未通过:" + ex.Message);
                }
            }

            // The delay is not tied to the stop signal, so a stop request is noticed at the next
            // loop condition, up to 60 seconds later.
            await Task.Delay(TimeSpan.FromSeconds(60));
        }

        // The loop leaves only through the stop signal, and the task then reports 0.
        return 0;
    }
}
