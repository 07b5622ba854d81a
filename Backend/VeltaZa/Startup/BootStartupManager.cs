using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NHibernate;
using NLog.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Startup.Database;

namespace VeltaZa.Startup;

/// <summary>
///     The boot of the program's data store, started beside the host: runs the profile's database boot (006's DatabaseBoot
///     flow: config files from the profile template, the profile's own PostgreSQL, database, schema and migrations) and
///     turns its outcome into the <see cref="BootStartupResult" /> that the start chain hands to what waits on it.
/// </summary>
internal partial class BootStartupManager
{
    /// <summary>The setting that names the folder of the system's PostgreSQL programs (initdb, pg_ctl, postgres).</summary>
    public const string BinDirectoryKey = "Database:BinDirectory";

    private readonly DatabaseBoot _boot;
    private readonly DatabaseBootResult _result;

    private readonly ILogger _logger;

    private BootStartupManager(DatabaseBoot boot, DatabaseBootResult result, ILogger logger)
    {
        _boot = boot;
        _result = result;
        _logger = logger;
    }

    /// <summary>The session factory of the program's database, set up and migrated.</summary>
    public ISessionFactory SessionFactory => _result.Database.Factory;

    /// <summary>The profile's database: directories, port, programs.</summary>
    public DatabaseInfo Database => _result.Database.Info;

    /// <summary>The server the boot started, and the configuration it first connected with.</summary>
    public VeltaZa.Backend.Startup.Database.DatabaseInterface Server => _result.Database.Interface;

    public static async Task<(BootStartupManager, BootStartupResult)> Create(DirectoryPath profileDirectory, string startupType,
        StartupOption startupOption, IConfiguration configuration, IHostEnvironment hostEnvironment,
        NLogLoggerProvider loggerProvider)
    {
        var logger = loggerProvider.CreateLogger("DatabaseStartup");
        DatabaseBoot.SystemBinDirectory = configuration[BinDirectoryKey];

        BootStartupResult result;
        BootStartupManager manager = null;
        try
        {
            var (boot, bootResult) = await DatabaseBoot.PrepareStartupAsync(startupOption, loggerProvider, profileDirectory,
                hostEnvironment, startupType, configuration);
            manager = new BootStartupManager(boot, bootResult, logger);
            AppDomain.CurrentDomain.ProcessExit += manager.OnProcessExit;
            result = new BootStartupResult(BootStartupResult.Success(), "连接成功");
        }
        catch (Exception e)
        {
            logger.LogError(e, "prepare database start up fail, {Err}", e.Message);
            result = BootStartupResult.Failure(50016, $"数据存储环境配置失败, {e.Message}");
        }

        logger.Log(result.IsSuccess ? LogLevel.Information : LogLevel.Error, "Boot result {Result}", result);
        return (manager, result);
    }

    /// <summary>Stops the database server the boot started (also done when the program exits).</summary>
    public async Task StopAsync()
    {
        AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
        await Database.Evaluator.StopAsync(Server.Process);
        DatabaseSessionFactoryBuilder.ClearConnectionPools();
    }

    private void OnProcessExit(object sender, EventArgs e)
    {
        try
        {
            _logger.LogInformation("DatabaseStartup stop the database server, the program exits");
            StopAsync().GetAwaiter().GetResult();
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "DatabaseStartup stop the database server failed, {Message}", exception.Message);
        }
    }
}
