/*
 * Starts the database during application startup, watches its processes, restarts it when they
 * exit or a database error is reported, and runs the shutdown and termination of the host.
 * InitializeAsync launches the database and passes it to AttachDatabase, which subscribes to
 * Exited events on either the related processes or the main process. The exit handlers and
 * HandleDatabaseErrorAsync start a background connection check; if it fails,
 * ReStartAndConnectAsync stops the old database and attaches the restarted one. m_RestartSemaphore
 * keeps restart attempts to one at a time, and m_stopSemaphore serializes ResetAsync,
 * ShutdownAsync and TerminateApplicationAsync. _currentDatabaseStartupResult is the database that
 * monitoring and shutdown act on.
 */
using System.Diagnostics;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Priravio.Startup;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.Startup;

class ApplicationLifetimeManager : IStartupInitializer, IApplicationLifetimeManager, IDatabaseErrorHandler
{
    /// <summary>
    /// The first background service container is built here, so BackgroundServices is usable before
    /// InitializeAsync runs.
    /// </summary>
    public ApplicationLifetimeManager(IAsyncOptions<DatabaseStartupConfig> sqlConfig, IHostApplicationLifetime hostApplicationLifetime, ILogger<ApplicationLifetimeManager> logger, IAsyncOptions<DatabaseRestartConfig> restartConfig)
    {
        m_sqlConfig = sqlConfig;
        m_HostApplicationLifetime = hostApplicationLifetime;
        m_Logger = logger;
        m_restartConfig = restartConfig;
        m_backgroundServices = CreateBackgroundServices();
    }

    public ApplicationState State => m_applicationState;

    public BackgroundServiceContainer BackgroundServices => m_backgroundServices;

    private readonly IAsyncOptions<DatabaseStartupConfig> m_sqlConfig;
    private readonly IHostApplicationLifetime m_HostApplicationLifetime;
    /// <summary>
    /// Volatile because event handlers and background tasks read the state without taking
    /// m_stopSemaphore, while the writers hold it.
    /// </summary>
    private volatile ApplicationState m_applicationState;
    private BackgroundServiceContainer m_backgroundServices;
    private readonly ILogger m_Logger;
    private IAsyncOptions<DatabaseRestartConfig> m_restartConfig;
    /// <summary>
    /// Set by AttachDatabase on startup and after each successful reattach; read by the exit
    /// handlers, by NotifyDatabaseErrorAsync and by the shutdown paths.
    /// </summary>
    private DatabaseStartupResult? _currentDatabaseStartupResult;

    private const bool SHOULD_CHECK_DATABASE = true;

    /// <summary>
    /// Counts related-process exits since the last reset; a restart fires only when it equals the
    /// number of related processes. For example, with three related processes, the third exit makes
    /// the count 3 and triggers the restart.
    /// </summary>
    private volatile int m_exitedRelatedProcessCount;
    private const string LOG_TAG = "[DatabaseMonitor]";

    /// <summary>
    /// The last task started by HandleDatabaseErrorAsync, used so that a new check is not started
    /// while one is still running.
    /// </summary>
    private volatile Task? m_databaseErrorTask;

    /// <summary>
    /// Both semaphores start with a count of 1 and serve as async locks.
    /// </summary>
    private readonly System.Threading.SemaphoreSlim m_stopSemaphore = new(1);
    private readonly System.Threading.SemaphoreSlim m_RestartSemaphore = new(1);

    private static BackgroundServiceContainer CreateBackgroundServices()
    {
        return new BackgroundServiceContainer(new BackgroundServiceScope(GetSessionName()));
    }

    /// <summary>
    /// Combines a UTC timestamp with the first six hex digits of a GUID in "N" format, so
    /// containers created within the same second still get different names.
    /// </summary>
    private static string GetSessionName()
    {
        return $"{HumanClock.UtcNow:yyyMMddHHmmss}_{Guid.NewGuid().ToString("N").Substring(0, 6)}";
    }

    /// <summary>
    /// The stopping callback is registered only outside embedded hosting. The database is then
    /// started and attached as the first, non-restart attach.
    /// </summary>
    public async Task InitializeAsync(StartupContext context)
    {
        if (!HostingEnvironment.IsEmbedded())
        {
            m_HostApplicationLifetime.ApplicationStopping.Register(OnApplicationStopping);
        }

        var database = await StartDatabaseAsync();
        AttachDatabase(database, false);
    }

    private async Task<DatabaseStartupResult> StartDatabaseAsync()
    {
        var config = await m_sqlConfig.GetValueAsync();
        return config.CreateLauncher().Start();
    }

    /// <summary>
    /// With related-process monitoring enabled or in cluster mode, every related process is
    /// watched; otherwise only the main process is watched. Any mode other than the three handled
    /// ones throws before anything is subscribed.
    /// </summary>
    private void AttachDatabase(DatabaseStartupResult database, bool isRestart)
    {
        if (database == null)
        {
            throw new ArgumentNullException(nameof(database));
        }

        _currentDatabaseStartupResult = database;
        var monitorRelatedProcesses = MonitorsRelatedProcesses(database);
        var processMode = database.GetProcessMode();

        switch (processMode)
        {
            case DatabaseProcessMode.Local:
            case DatabaseProcessMode.Cluster:
                break;
            case DatabaseProcessMode.Remote:
                _ = RemoteDatabaseSupport.IsEnabled();
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        if (monitorRelatedProcesses || database.GetProcessMode() == DatabaseProcessMode.Cluster)
        {
            var relatedProcesses = database.GetRelatedProcesses();
            // A null or empty related list returns with nothing watched, and the main process is
            // not watched in this branch either.
            if (relatedProcesses == null || relatedProcesses.Length <= 0)
            {
                return;
            }

            foreach (var relatedProcess in relatedProcesses)
            {
                // A process that has already exited is counted right away by calling the handler
                // directly, so exits that happened before subscribing still count toward the
                // total.
                if (relatedProcess.Process.HasExited)
                {
                    OnRelatedProcessOneExited(relatedProcess.Process, EventArgs.Empty);
                }
                else
                {
                    try
                    {
                        // Process.Exited is raised only when EnableRaisingEvents is true. A
                        // failure to set it is ignored, and the handler is attached anyway.
                        relatedProcess.Process.EnableRaisingEvents = true;
                    }
                    catch (Exception)
                    {
                    }

                    relatedProcess.Process.Exited += OnRelatedProcessOneExited;
                }
            }

            return;
        }

        var mainProcess = database.GetMainProcess();
        if (mainProcess == null)
        {
            return;
        }

        var process = mainProcess.GetProcess();
        try
        {
            process.EnableRaisingEvents = true;
        }
        catch (Exception)
        {
        }

        process.Exited += OnMainDatabaseProcessExited;
    }

    private void OnRelatedProcessOneExited(object? sender, EventArgs e)
    {
        if (this.IsTerminating())
        {
            return;
        }

        Assertion.Assert(_currentDatabaseStartupResult != null);
        var database = _currentDatabaseStartupResult;
        var relatedProcesses = database.GetRelatedProcesses();
        // Interlocked because Exited events from different processes can arrive on different
        // threads.
        Interlocked.Increment(ref m_exitedRelatedProcessCount);

        if (m_exitedRelatedProcessCount == relatedProcesses.Length)
        {
            ResetExitedRelatedProcessCount();
            RestartDatabaseInBackground(database);
        }

        // Detaches the handler from the process that exited, so that process no longer holds a
        // reference to this manager.
        if (sender != null)
        {
            ((Process)sender).Exited -= OnRelatedProcessOneExited;
        }
    }

    private void ResetExitedRelatedProcessCount()
    {
        m_exitedRelatedProcessCount = 0;
    }

    private void OnMainDatabaseProcessExited(object? sender, EventArgs e)
    {
        // Unsubscribes first, even when terminating, so the handler is removed whichever path
        // follows.
        UnsubscribeMainProcess((Process)sender!);

        if (this.IsTerminating())
        {
            return;
        }

        Assertion.Assert(_currentDatabaseStartupResult != null);
        var database = _currentDatabaseStartupResult;
        var proc = database.GetMainProcess().GetProcess();

        if (this.IsTerminating())
        {
            m_Logger.LogWarning($"{LOG_TAG} 数据库进程已退出");
            return;
        }

        m_Logger.LogWarning($"{LOG_TAG} 数据库进程意外退出 ExitCode: {{ProcessExitCode}}", proc.ExitCode);
        RestartDatabaseInBackground(database);
    }

    private Task RestartDatabaseInBackground(DatabaseStartupResult database)
    {
        if (this.IsTerminating())
        {
            return Task.CompletedTask;
        }

        // Runs off the event thread. The CurrentCount check returns early while another restart
        // holds the semaphore, so exits that occur during a restart do not queue a second one.
        return Task.Run(async () =>
        {
            if (m_RestartSemaphore.CurrentCount == 0)
            {
                return;
            }

            await m_RestartSemaphore.WaitAsync();
            try
            {
                // Retry count 2 gives three connection attempts. If any attempt succeeds, the
                // database is still reachable: only a warning is logged and no restart happens.
                var exception = CheckDatabaseConnection(database, 2);
                if (exception == null)
                {
                    m_Logger.LogWarning($"{LOG_TAG} 检测到数据进程退出后，又尝试重连成功");
                    return;
                }

                m_Logger.LogError(exception, $"{LOG_TAG} 检测到数据进程退出");
                await ReStartAndConnectAsync(database);
            }
            finally
            {
                m_RestartSemaphore.Release();
            }
        });
    }

    /// <summary>
    /// A shutdown failure is logged and the restart is still attempted. A restart failure is logged
    /// and returns null instead of throwing.
    /// </summary>
    private async Task<DatabaseRestartResult?> ReStartAndConnectAsync(DatabaseStartupResult oldDatabase)
    {
        try
        {
            await ShutdownDatabaseAsync(oldDatabase);
        }
        catch (Exception e)
        {
            m_Logger.LogError(e, $"{LOG_TAG} ReStartAndConnect.ShutdownFail");
        }

        try
        {
            var restartConfig = await m_restartConfig.GetValueAsync();
            var result = await restartConfig.RestartAsync();
            // The new database is attached only when it has a main process; otherwise
            // _currentDatabaseStartupResult keeps pointing at the old one.
            if (result.GetDatabase().GetMainProcess() != null)
            {
                AttachDatabase(result.GetDatabase(), true);
            }

            m_Logger.LogInformation($"{LOG_TAG} ReStartAndConnect.Success");
            return result;
        }
        catch (Exception e)
        {
            m_Logger.LogError(e, $"{LOG_TAG} ReStartAndConnect.Fail");
            return null;
        }
    }

    /// <summary>
    /// 停止相关依赖进程
    /// </summary>
    private async Task ShutdownDatabaseAsync(DatabaseStartupResult database)
    {
        // Detaches before stopping, so the exit caused by the stop does not run the restart
        // handlers.
        DetachDatabase(database);
        var mainProcess = database.GetMainProcess();
        await database.GetConnectionConfig().ProcessManager.StopAsync(mainProcess);
    }

    /// <summary>
    /// Returns early, leaving any related-process subscriptions untouched, when there is no main
    /// process or no OS process behind it. It returns the main handle, which may be null.
    /// </summary>
    private DatabaseProcessHandle DetachDatabase(DatabaseStartupResult database)
    {
        var mainProcess = database.GetMainProcess();
        var process = mainProcess != null ? mainProcess.GetProcess() : null;

        if (process == null)
        {
            return mainProcess;
        }

        if (MonitorsRelatedProcesses(database))
        {
            var relatedProcesses = database.GetRelatedProcesses();
            if (relatedProcesses != null && relatedProcesses.Length > 0)
            {
                foreach (var relatedProcess in relatedProcesses)
                {
                    relatedProcess.Process.Exited -= OnRelatedProcessOneExited;
                }
            }

            // Resetting the count keeps exits seen before detaching from being added to the next
            // database's total.
            ResetExitedRelatedProcessCount();
        }
        else
        {
            UnsubscribeMainProcess(process);
        }

        return mainProcess;
    }

    public void RegisterShutdownToken(CancellationToken cancellationToken)
    {
        if (HostingEnvironment.IsEmbedded())
        {
            return;
        }

        // The callback starts a shutdown when the token is cancelled; embedded hosting skips this.
        cancellationToken.Register(OnShutdownRequested);
    }

    public async Task ResetAsync()
    {
        await m_stopSemaphore.WaitAsync();
        try
        {
            // Under the stop lock, the state passes through Restarting and Restarted and ends at
            // Running, with a fresh background container in place.
            m_applicationState = ApplicationState.Restarting;
            m_applicationState = ApplicationState.Restarted;
            m_backgroundServices = CreateBackgroundServices();
            m_applicationState = ApplicationState.Running;
        }
        finally
        {
            m_stopSemaphore.Release();
        }
    }

    public async Task StopAsync()
    {
        StopHostApplication();
        await ShutdownAsync();
    }

    /// <summary>
    /// Order is background services first, with a 20-second cancellation, then the database, then
    /// process exit outside embedded hosting. Errors from the background services are logged so the
    /// database shutdown still runs.
    /// </summary>
    private async Task ShutdownAsync()
    {
        await m_stopSemaphore.WaitAsync();
        try
        {
            m_Logger.LogInformation("Shutdown...");
            m_applicationState = ApplicationState.ShuttingDown;
            var cancellation = new CancellationTokenSource();
            cancellation.CancelAfter(TimeSpan.FromSeconds(20));

            try
            {
                await m_backgroundServices.StopAsync(cancellation.Token);
            }
            catch (Exception e)
            {
                m_Logger.LogError(e, "Some BackgroundService graceful stop fail: {EMessage}", e.Message);
            }

            m_Logger.LogInformation("Shutdown Database...");
            await ShutdownCurrentDatabaseAsync();

            if (!HostingEnvironment.IsEmbedded())
            {
                ExitApplication();
            }
        }
        finally
        {
            m_stopSemaphore.Release();
        }
    }

    /// <summary>
    /// Returns false on every path. At most one NotifyDatabaseErrorAsync task runs at a time, and
    /// errors reported while it runs are dropped.
    /// </summary>
    public async Task<bool> HandleDatabaseErrorAsync(Exception exception)
    {
        if (this.IsTerminating())
        {
            return false;
        }

        var errorTask = m_databaseErrorTask;
        if (errorTask != null && !errorTask.IsCompleted)
        {
            return false;
        }

        m_databaseErrorTask = Task.Run(NotifyDatabaseErrorAsync);
        return false;
    }

    /// <summary>
    /// Building a session factory serves as the connection test, and the factory is disposed at
    /// once. Because errorCounter is post-incremented, retryConnectTimes 2 allows failures at
    /// counts 0 and 1 to retry and returns the third exception; the default 5 gives six attempts.
    /// </summary>
    private static Exception? CheckDatabaseConnection(DatabaseStartupResult database, int retryConnectTimes = 5)
    {
        int errorCounter = 0;

        while (true)
        {
            try
            {
                using var sessionFactory = SessionFactoryBuilder.Build(database.GetConnectionConfig());
                return null;
            }
            catch (Exception e)
            {
                if (errorCounter++ < retryConnectTimes) continue;
                return e;
            }
        }
    }

    public async Task TerminateAsync()
    {
        StopHostApplication();
        await TerminateApplicationAsync();
    }

    private void StopHostApplication()
    {
        try
        {
            m_HostApplicationLifetime.StopApplication();
        }
        catch (Exception e)
        {
            m_Logger.LogException(e);
        }
    }

    private async Task TerminateApplicationAsync()
    {
        // The state is set to Terminated only after the lock is taken, so it cannot overwrite a
        // reset or shutdown that is in progress.
        await m_stopSemaphore.WaitAsync();
        m_applicationState = ApplicationState.Terminated;
        try
        {
            m_Logger.LogInformation("Application Terminate...");
            var shutdownTask = _currentDatabaseStartupResult != null ? ShutdownCurrentDatabaseAsync() : Task.CompletedTask;

            if (HostingEnvironment.IsEmbedded())
            {
                await shutdownTask;
            }
            else
            {
                // Outside embedded hosting, the exit timer at 10 seconds and the kill timer at 20
                // seconds run whether or not the database shutdown finishes, and WhenAll waits for
                // all three tasks.
                var exitTask = Task.Delay(TimeSpan.FromSeconds(10)).ContinueWith(ExitApplicationAfterDelay);
                var killTask = Task.Delay(TimeSpan.FromSeconds(20)).ContinueWith(KillApplicationAfterDelay);
                await Task.WhenAll(exitTask, killTask, shutdownTask);
            }
        }
        finally
        {
            m_stopSemaphore.Release();
        }
    }

    private async Task ShutdownCurrentDatabaseAsync()
    {
        if (_currentDatabaseStartupResult != null)
        {
            var database = _currentDatabaseStartupResult;
            await ShutdownDatabaseAsync(database);
        }
    }

    private static bool MonitorsRelatedProcesses(DatabaseStartupResult database)
    {
        return database.GetConnectionConfig().MonitorRelatedProcesses();
    }

    private void UnsubscribeMainProcess(Process process)
    {
        process.Exited -= OnMainDatabaseProcessExited;
    }

    private void ExitApplication()
    {
        m_Logger.LogInformation("Try exit application...");
        // Sets the exit code to 0 before exiting.
        Environment.ExitCode = 0;
        Environment.Exit(0);
        Environment.Exit(-1);
    }

    private void OnApplicationStopping()
    {
        // The host's stopping callback starts termination without awaiting it, so the callback
        // returns at once.
        TerminateApplicationAsync();
    }

    private void OnShutdownRequested()
    {
        if (m_applicationState.IsTerminating())
        {
            return;
        }

        // Started without awaiting from the token callback. The state check skips it when
        // termination is already under way.
        ShutdownAsync();
    }

    private async Task NotifyDatabaseErrorAsync()
    {
        // Same early return as the background restart: if a restart already holds the semaphore,
        // this check does nothing.
        if (m_RestartSemaphore.CurrentCount == 0)
        {
            return;
        }

        Assertion.Assert(_currentDatabaseStartupResult != null);
        var database = _currentDatabaseStartupResult;

        await m_RestartSemaphore.WaitAsync();
        try
        {
            // Uses the default retry count, so a restart happens only after all six connection
            // attempts fail.
            var exception = CheckDatabaseConnection(database);
            if (exception != null)
            {
                m_Logger.LogError(exception, "CheckDatabaseConnect.Error");
                await ReStartAndConnectAsync(database);
            }
        }
        finally
        {
            m_RestartSemaphore.Release();
        }
    }

    private void ExitApplicationAfterDelay(Task task)
    {
        ExitApplication();
    }

    private void KillApplicationAfterDelay(Task task)
    {
        m_Logger.LogInformation("Force kill application...");
        Environment.ExitCode = 0;
        // The last resort after 20 seconds: kills the current process if the earlier exit has not
        // ended it.
        var currentProcess = Process.GetCurrentProcess();
        currentProcess.Kill();
        currentProcess.Close();
    }
}
