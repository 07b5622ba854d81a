/*
 * Prepares and starts a local database for the backend. CreateAsync resolves the database
 * application directory and deploys or copies the installation and data directories. If any of
 * those steps reports a change, it stops running database processes. It then builds a manager
 * whose startup state comes from the startup mode, and runs PrepareAsync. Preparation walks an
 * attempt counter on the shared DatabaseStartupState, registering a Windows service and running
 * config checks and initialization. StartAsync then repairs the service and waits for a session
 * factory, mapping failures and timeouts to BootResult codes.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Npgsql;
using NHibernate;
using NLog.Extensions.Logging;
using Priravio.Data;
using Priravio.Data.PostgreSql;
using Priravio.Diagnostics;
using Priravio.Startup;

namespace VeltaZa.Startup;

internal partial class BootStartupManager
{
    private readonly BootDirectory _workDirectory;
    private readonly ILogger _logger;

    private readonly BootDirectory _appDirectory;
    /// <summary>
    /// Null when the work directory did not exist when CreateAsync ran; StartAsync passes it to
    /// CreateSessionFactory as the name.
    /// </summary>
    private string _dataDirectoryPath;
    private readonly StudySetting _setting;
    private IConfiguration _configuration;
    private readonly IHostEnvironment _hostEnvironment;
    private readonly DatabaseStartupState _startupState;
    private readonly StudyDatabaseLocalInstaller _installer;
    private readonly string _contentRootPath;

    /// <summary>
    /// Shared by every instance: it bounds StartAsync's readiness wait and
    /// WaitSessionFactoryAsync's retry loop, and it is handed to each installer.
    /// </summary>
    private static TimeSpan s_waitTimeout;

    private const string LogPrefix = "DatabaseStartup ";

    private const string StartProcessLog = "DatabaseStartup  Start database process ";

    private const string StartProcessFailedLog = "DatabaseStartup  Start database process  failed ";

    private const string UseExternalLockFileName = "__Use_External__.lock";
    public const string SectionName = "Database";
    private const bool EnableIntegratedDatabase = true;
    private string _logTag = "[Database]";

    public BootStartupManager(DatabaseStartupArguments arguments, ILogger logger, IConfiguration configuration,
        IHostEnvironment hostEnvironment, DatabaseStartupState startupState)
    {
        // The app directory is created first. When the work and app directories are the same
        // object, the method returns early and skips the second existence check.
        var bootEnvA = arguments.WorkDirectory;
        var bootEnvB = arguments.AppDirectory;
        _workDirectory = bootEnvA;
        _logger = logger;
        _appDirectory = bootEnvB;
        _dataDirectoryPath = arguments.DataDirectoryPath;
        _setting = arguments.Setting;
        _configuration = configuration;
        _hostEnvironment = hostEnvironment;
        _startupState = startupState;
        _installer = arguments.Installer;
        _contentRootPath = ResolveContentRootPath(hostEnvironment);
        if (!bootEnvB.Exists())
        {
            bootEnvB.Create();
        }

        // Compared by reference, not by path.
        if (ReferenceEquals(bootEnvB, bootEnvA))
        {
            return;
        }

        if (!bootEnvA.Exists())
        {
            bootEnvA.Create();
        }
    }

    public static async Task<(BootStartupManager, BootResult)> CreateAsync(BootDirectory workDirectory, string startupMode,
        StudySetting studySetting, IConfiguration configuration, IHostEnvironment hostEnvironment,
        NLogLoggerProvider loggerProvider)
    {
        // DataDirectoryPath stays null when the work directory does not exist yet. The database
        // logger writes into the work directory's log folder at the backend log level.
        var bootEnvB = new DatabaseStartupArguments
        {
            WorkDirectory = workDirectory,
            AppDirectory = hostEnvironment.GetAppDirectory(),
            DataDirectoryPath = workDirectory.Exists() ? workDirectory.FullPath : null,
            Logger = DatabaseLoggerFactory.Create(workDirectory.LogDirectory, LogCategories.Database,
                studySetting.Backend.LogLevel, StudyCommonStartup.LogFileName,
                LogLayouts.Default()).CreateLogger(loggerProvider, studySetting.Backend.LogLevel,
                StudyCommonStartup.LoggerName),
            Setting = studySetting
        };
        var logger = bootEnvB.Logger;
        var assemblyPath = bootEnvB.AppDirectory;
        var dataDir = bootEnvB.DataDirectoryPath;
        var setting = bootEnvB.Setting;
        string appDir;
        try
        {
            // Each failing step returns a null manager with its own code: 50004 here, 50005 when
            // creating or copying the base directory fails, and 50016 when preparation fails.
            appDir = hostEnvironment.ResolveDatabaseAppDirectory(workDirectory, setting, dataDir);
        }
        catch (Exception exception)
        {
            logger.LogCritical(exception, "init database base dir error, {Message}", exception.Message);
            return (null, BootResult.Failure(50004, "初始化数据存储应用程序路径失败"));
        }

        var port = setting.Port;
        var layout = DatabaseWorkspaceLayout.GetDefaultKind();
        var studyDatabaseLocalInstaller = new StudyDatabaseLocalInstaller(assemblyPath, appDir, s_waitTimeout, port, layout);
        var appDeployHasChanged = false;
        try
        {
            // The flag starts as whether creating the base directory changed the deployment. The
            // copy step runs only if it did not, and a changed data directory also sets it, so any
            // single change triggers the process stop below.
            appDeployHasChanged = studyDatabaseLocalInstaller.CreateBaseDirectory(logger);
        }
        catch (Exception exception2)
        {
            logger.LogError(exception2, "create base dir {Dir} error, {Message}", appDir, exception2.Message);
            return (null, BootResult.Failure(50005, $"创建数据存储应用程序路径失败, {exception2.Message}"));
        }

        DatabaseConfigurationStore dbConfigurationStore = new DatabaseConfigurationStore(appDir, logger);
        if (!appDeployHasChanged)
        {
            try
            {
                appDeployHasChanged = studyDatabaseLocalInstaller.CopyBaseDirectory(logger);
            }
            catch (Exception exception3)
            {
                logger.LogError(exception3, "copy base dir {Dir} error, {Message}", appDir, exception3.Message);
                return (null, BootResult.Failure(50005, $"复制数据存储应用程序路径失败, {exception3.Message}"));
            }
        }

        StudyDatabaseLocalInstaller dataInstaller = null;
        try
        {
            // Same installer type, but rooted at the data directory. Failures here are only
            // logged, and startup continues.
            dataInstaller = new StudyDatabaseLocalInstaller(assemblyPath, dataDir, s_waitTimeout, bootEnvB.Setting.Port, layout);
            if (dataInstaller.CopyDataDirectory(logger))
            {
                appDeployHasChanged = true;
            }
        }
        catch (Exception exception4)
        {
            logger.LogError(exception4, "copy base dir {Dir} error, {Message}", dataDir, exception4.Message);
        }

        if (appDeployHasChanged)
        {
            // All database processes are stopped after a deployment change. Exceptions are logged
            // and do not end startup.
            logger.LogInformation("database app be changed, will stop all process");
            bool result;
            try
            {
                result = DatabaseProcessHelper.StopAllProcesses(logger);
            }
            catch (Exception exception5)
            {
                logger.LogError(exception5, "stop process error, {Message}", exception5.Message);
            }
        }

        // The startup state is decided from the mode and from a layout rooted at appDir before the
        // manager exists, because the constructor only stores it.
        var bootStartupManager = new BootStartupManager(bootEnvB, logger, configuration, hostEnvironment,
            ResolveStartupState(startupMode, CreateWorkspaceLayout(setting, appDir), logger));
        try
        {
            BootResult prepareResult = await bootStartupManager.PrepareAsync();
            return (bootStartupManager, prepareResult);
        }
        catch (Exception e)
        {
            logger.LogError(e, "prepare database start up fail, {Err}", e.Message);
            return (null, BootResult.Failure(50016, $"数据存储环境配置失败, {e.Message}"));
        }
    }

    private static string GetSystemPostgresDirectory()
    {
        // Returns null on every platform other than Linux.
        if (OperatingSystem.IsLinux())
        {
            return "/usr/lib/postgresql/17/";
        }

        return null;
    }

    private static DatabaseWorkspaceLayout CreateWorkspaceLayout(DatabaseSetting setting, string baseDir)
    {
        // Example: baseDir "/srv/db" gives data directory "/srv/db/data", with the configured port
        // and the default layout kind.
        var layoutKind = DatabaseWorkspaceLayout.GetDefaultKind();
        var port = setting.Port;
        var dataDir = Path.Combine(baseDir, "data");
        return new DatabaseWorkspaceLayout(baseDir, dataDir, port, layoutKind);
    }

    private static void CopyExe(StudyDatabaseLocalInstaller dbInfo, ILogger logger)
    {
        // Only integrated run mode deploys a local executable. The copy happens only when the
        // target file is missing, taking the platform-specific postgres executable name from the
        // source directory.
        Assertion.Assert(dbInfo.RunMode == DatabaseRunMode.Integrated);
        if (!File.Exists(dbInfo.ExecutablePath))
        {
            var text = Path.Combine(dbInfo.SourceDirectory, PlatformHelper.GetExecutableName("postgres"));
            logger.LogInformation("Copy Database app {From} To {To}", text, dbInfo.ExecutablePath);
            File.Copy(text, dbInfo.ExecutablePath);
        }
    }

    private static DatabaseStartupState ResolveStartupState(string startupMode, DatabaseWorkspaceLayout layout, ILogger logger)
    {
        var layoutKind = layout.Kind;
        // Portable and Embedded layouts keep their working files in a nested folder under the data
        // directory; every other kind uses the data directory itself.
        var isNested = layoutKind is DatabaseLayoutKind.Portable or DatabaseLayoutKind.Embedded;
        var workDirectory = isNested
            ? Path.Combine(layout.DataDirectory, "drasatec")
            : Path.Combine(layout.DataDirectory);

        // Precedence: fresh or reset, in any case, forces New even when the directory exists. A
        // missing work directory forces ReNew. Only the exact lowercase "auto" gives Auto, so
        // "AUTO" with an existing directory yields Normal.
        if ("fresh".Equals(startupMode, StringComparison.OrdinalIgnoreCase) ||
            "reset".Equals(startupMode, StringComparison.OrdinalIgnoreCase))
        {
            return new DatabaseStartupState(PrepareStartupType.New);
        }

        if (!Directory.Exists(workDirectory))
        {
            logger.LogError("Database work directory '{DatabaseBaseDir}' not exists, re-create!", layout.BaseDirectory);
            return new DatabaseStartupState(PrepareStartupType.ReNew);
        }

        if (startupMode == "auto")
        {
            return new DatabaseStartupState(PrepareStartupType.Auto);
        }

        return new DatabaseStartupState(PrepareStartupType.Normal);
    }

    private async Task<BootResult> PrepareAsync()
    {
        // Ports are released before the attempt loop runs.
        await this.ReleasePortsAsync();
        return await PrepareDatabaseAsync();
    }

    public async Task<BootResult> StartAsync()
    {
        DateTime utcNow = DateTime.UtcNow;
        _startupState.Environment.StartTime = utcNow;
        TimeSpan timeSpan = s_waitTimeout;
        // The readiness wait starts at once and is cancelled after s_waitTimeout. Service repair
        // runs alongside it but is awaited first, so a repair failure returns 50010 without
        // awaiting the readiness task.
        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(s_waitTimeout);
        Task untilDatabaseReady = CreateSessionFactory(_dataDirectoryPath, cancellationTokenSource);
        Task task = RepairServiceAsync();

        try
        {
            await task;
        }
        catch (Exception e)
        {
            _logger.LogError(e, e.Message);
            return BootResult.Failure(50010, $"数据存储配置失败, {e.Message}");
        }

        try
        {
            // A fresh ready state is set before waiting on readiness.
            _startupState.ReadyState = new DatabaseReadyState();
            await untilDatabaseReady;
            return new BootResult(BootResult.Success(), "连接成功");
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "wait database ready error, {ErrorMessage}", exception.Message);
            string empty = String.Empty;
            // Cancellation from the token above means the timeout elapsed, and the message reports
            // timeSpan in seconds, e.g. 30 for a 30-second timeout. Both branches return code
            // -100.
            if (exception is TaskCanceledException)
            {
                empty = $"连接数据库超时，最多尝试{timeSpan.TotalSeconds}秒";
            }
            else
            {
                empty = $"连接数据库失败, {exception.Message}";
            }

            return new BootResult(-100, empty);
        }
    }

    private async Task<BootResult> PrepareDatabaseAsync(bool stopBeforeLastAttempt = false)
    {
        var bootStartupEnvironment = _startupState.Environment;
        var researchDbConfig = _startupState.Config;
        var bootStartup = _startupState.Context.Startup;

        // The attempt counter lives on the shared environment and is advanced here after every
        // case that continues.
        for (; bootStartupEnvironment.Attempt < BootStartupEnvironment.MaxAttempts; ++bootStartupEnvironment.Attempt)
        {
            var prepareStartupType = _startupState.StartupType;
            // With stopBeforeLastAttempt set, reaching the final attempt returns 50011 with the
            // last recorded error instead of running that attempt.
            if (!(bootStartupEnvironment.Attempt == BootStartupEnvironment.MaxAttempts - 1 && stopBeforeLastAttempt))
            {
                switch (bootStartupEnvironment.Attempt)
                {
                    // The first attempt clears the error, resets the environment and registers the
                    // service without querying its status. It always continues to the next
                    // attempt, even when an exception is logged.
                    case BootStartupEnvironment.FirstAttempt:
                        try
                        {
                            _startupState.LastError = null;
                            bootStartupEnvironment.Reset();
                            this.EnsureServiceRegistered(false);
                            _startupState.CheckResult = StudyDatabaseConfigCheckResult.Passed;
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, e.Message);
                        }

                        continue;
                    // The second attempt forces service installation, checks the config and
                    // initializes the workspace. It then installs a factory for the database
                    // source and registers the service after querying status. Success returns
                    // immediately; a failure stores its message for the final result and moves on.
                    case BootStartupEnvironment.SecondAttempt:
                        try
                        {
                            _startupState.LastError = null;
                            bootStartupEnvironment.Reset();
                            researchDbConfig.Backend.InstallAsService = true;
                            var studyDatabaseConfigCheckResult =
                                StudyDatabaseConfigChecker.Check(researchDbConfig, prepareStartupType, _startupState.ReadyState, _logger);
                            await StudyDatabaseInitializer.InitializeAsync(_startupState.Workspace,
                                _startupState.Environment.Attempt, bootStartup, _logger);
                            _startupState.SourceFactory = () =>
                                new ResearchDatabaseSource(researchDbConfig, _startupState.ReadyState, _logger);
                            _startupState.CheckResult = studyDatabaseConfigCheckResult;
                            this.EnsureServiceRegistered(true);
                            return BootResult.Success();
                        }
                        catch (Exception e2)
                        {
                            _logger.LogError(e2, $"prepare fail with {e2.GetType().Name}");
                            _startupState.LastError = e2.Message;
                        }

                        continue;
                    case BootStartupEnvironment.MaxAttempts:
                        return BootResult.Failure(50006, _startupState.LastError);
                    // Any other attempt number does nothing and advances the counter.
                    default:
                        continue;
                }
            }

            return BootResult.Failure(50011, _startupState.LastError);
        }

        // Every attempt is used up, so the method fails with the last recorded error, which may be
        // null.
        return BootResult.Failure(50006, _startupState.LastError);
    }

    private DatabaseInstance[] GetInstances()
    {
        return this._installer.Instances.GetAll();
    }

    private IEnumerable<int> GetPorts()
    {
        // Yields two ports per instance, the main port and then the replication port; two
        // instances give four values.
        foreach (DatabaseInstance item in GetInstances())
        {
            yield return item.Port;
            yield return item.ReplicationPort;
        }
    }

    private async Task RepairServiceAsync()
    {
        bool repaired = await StudyDatabaseConfigChecker.RepairServiceAsync(_setting, _startupState.StartupType, log: _logger);
        if (repaired)
        {
            _logger.LogInformation("DatabaseStartup database present after service repair");
        }
    }

    private void EnsureServiceRegistered(bool queryStatus)
    {
        // Registration only happens on Windows, and only when installation as a service is
        // configured.
        if (!_setting.Backend.InstallAsService)
        {
            return;
        }

        if (!PlatformHelper.IsWindows())
        {
            return;
        }

        CommandResult queryResult;
        // Without a status query, queryResult stays null, so service creation below is always
        // attempted.
        if (!queryStatus)
        {
            queryResult = null;
        }
        else
        {
            try
            {
                queryResult = DatabaseServiceManager.QueryServiceStatus(BootDirectory.GetPath(_appDirectory), _setting, _logger);
                if (queryResult.GetExitCode() != 0)
                {
                    _logger.LogInformation("QueryServiceStatus, exitCode {ExitCode}, {Output}", queryResult.GetExitCode(),
                        queryResult.GetOutput());
                }
            }
            catch (Exception ex2)
            {
                _logger.LogError(ex2, "QueryServiceStatus error, {Message}", ex2.Message);
                queryResult = null;
            }
        }

        // Creation runs when no status is known or the query returned a nonzero exit code. Errors
        // are logged and never thrown.
        if (queryResult == null || queryResult.GetExitCode() != 0 || queryResult.GetExitCode() == 1060)
        {
            try
            {
                var createResult = DatabaseServiceManager.CreateService(BootDirectory.GetPath(_appDirectory), _setting, _logger);
                _logger.LogInformation("CreateService, exitCode {ExitCode}, {Output}", createResult.GetExitCode(),
                    createResult.GetOutput());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "CreateService error, {Message}", ex.Message);
            }
        }
    }

    private async Task<(DatabaseSessionSource, ISessionFactory)> CreateSchemaSessionFactoryAsync(string name)
    {
        // The last recorded error is handed to the schema provider. The factory from
        // WaitSessionFactoryAsync is stored on the shared context.
        DatabaseSessionSource sessionSource = await _startupState.SchemaProvider.OpenAsync(_startupState.LastError);
        ISessionFactory item = (await WaitSessionFactoryAsync(name)).Item2;
        _startupState.Context.SessionFactory = item;
        return (sessionSource, item);
    }

    private async Task<(DatabaseSessionSource, ISessionFactory)> WaitSessionFactoryAsync(string name)
    {
        // The provider gets a 10-second setting and a session-factory task that cancels itself
        // after 60 seconds, independently of s_waitTimeout.
        IDataSourceProvider dataSourceProvider = new RetryingDataSourceProvider(TimeSpan.FromSeconds(10L),
            CreateSessionFactory(name, new CancellationTokenSource(TimeSpan.FromSeconds(60L))));
        DatabaseSessionSource item = new SchemaDatabaseSource(dataSourceProvider, null);
        // Opening starts without being awaited, and a 300 ms pause precedes the first factory
        // build.
        Task<DatabaseSessionSource> task = item.OpenAsync();
        await Task.Delay(300);
        var source = new CancellationTokenSource(s_waitTimeout);
        source.Token.Register(delegate { _logger.LogInformation("wait database ready, will stop"); });
        // Cancellation is checked only between attempts, so a build already running is not
        // interrupted. Retryable errors are traced and retried after 100 ms; any other error
        // propagates.
        while (!source.IsCancellationRequested)
        {
            _logger.LogInformation("try create schema database factory {Database}", item);
            Task<ISessionFactory> task2 = Task.Run(item.BuildSessionFactory, default);
            try
            {
                return (item, await task2);
            }
            catch (Exception e)
            {
                if (!DatabaseProcessHelper.IsRetryableError(e))
                {
                    throw;
                }

                _logger.LogTrace(e, e.GetType().Name + " and " + e.Message);
            }

            await Task.Delay(100);
        }

        // The timeout surfaces as TaskCanceledException, the same type StartAsync treats as a
        // timeout.
        throw new TaskCanceledException("wait database ready timeout");
    }

    private static bool IsFinished(Task task)
    {
        // Null, still-running and cancelled tasks count as unfinished. A faulted task counts as
        // finished only when its error is not retryable, so a retryable failure reads as still
        // waiting.
        if (task == null || !task.IsCompleted || task.IsCanceled)
        {
            return false;
        }

        var exception = task.Exception;
        if (exception == null)
        {
            return true;
        }

        return !DatabaseProcessHelper.IsRetryableError(exception);
    }
}
