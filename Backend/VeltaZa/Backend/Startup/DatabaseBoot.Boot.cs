using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NHibernate;
using Npgsql;
using VeltaZa.Backend.Startup.Database;
using VeltaZa.Startup;
using Priravio.Core.Game;
using VeltaZa.Backend.Application.Startup;
using Priravio.Startup;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// The database boot's state and steps that its other parts call: the profile's directories and settings, the database
/// (<see cref="_database"/>), its start mode, the server's arguments, initdb, and stopping the server.
/// </summary>
internal partial class DatabaseBoot
{
    /// <summary>The name of the database directory in the profile (and of the prepared one in the profile template).</summary>
    internal const string DataDirectoryName = PostgreSqlConstants.DataDirectoryName;

    private const string LogPrefix = "DatabaseStartup";

    private const string ProfileTemplateDirectory = "Profile-Template";

    /// <summary>How long the server may take to accept connections before the boot gives up on it.</summary>
    private static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(180);

    /// <summary>How long a connection may fail before each failure is logged.</summary>
    private static readonly TimeSpan ConnectFailureLogDelay;

    /// <summary>The folder of the system's PostgreSQL programs (setting Database:BinDirectory); null: the default one.</summary>
    internal static string SystemBinDirectory { get; set; }

    private readonly ILogger _logger;
    private readonly DirectoryPath _dataDirectory;
    private readonly DirectoryPath _profileDirectory;
    private readonly StartupOption _option;
    private readonly IHostEnvironment _environment;
    private readonly StartupPreparation _startupMode;
    private readonly DatabaseInfo _database;
    private readonly string _profileTemplateDirectory;

    public DatabaseBoot(DatabaseBootContext context, ILogger logger, IConfiguration configuration, IHostEnvironment environment,
        StartupPreparation startupMode)
    {
        _logger = logger;
        _option = context.Option;
        _profileDirectory = context.ProfileDirectory;
        _dataDirectory = context.DataDirectory;
        _database = context.Database;
        _environment = environment;
        _startupMode = startupMode;
        _profileTemplateDirectory = Path.Combine(context.AppDirectory, "App_Data", ProfileTemplateDirectory);
    }

    /// <summary>The profile's database.</summary>
    internal DatabaseInfo Database => _database;

    /// <summary>The program's directory: where App_Data (profile template, schema SQL) is.</summary>
    private static string ResolveContentRootPath(IHostEnvironment environment)
    {
        return environment.ContentRootPath;
    }

    /// <summary>The profile's database: its directory, the server's data directory in it, the port of the settings.</summary>
    private static DatabaseBaseInfo CreateBaseInfo(DatabaseStartupOption option, string databaseDirectory)
    {
        return new DatabaseBaseInfo(databaseDirectory, Path.Combine(databaseDirectory, "data"), option.Port,
            DatabaseBaseInfo.GetDatabaseType());
    }

    /// <summary>
    /// The start mode: "fresh" and "reset" set the profile up anew; a profile without its database is set up again;
    /// "auto" and any other mode start the database that is there.
    /// </summary>
    private static StartupPreparation ResolveStartupMode(string startupType, DatabaseBaseInfo database, ILogger logger)
    {
        if (StartupModeNames.Fresh.Equals(startupType, StringComparison.OrdinalIgnoreCase) ||
            StartupModeNames.Reset.Equals(startupType, StringComparison.OrdinalIgnoreCase))
        {
            return new StartupPreparation(PrepareStartupType.New);
        }

        if (!File.Exists(Path.Combine(database.DataDirectory, "PG_VERSION")))
        {
            logger.LogWarning("Database work directory '{DatabaseBaseDir}' not exists, re-create!", database.DatabaseBaseDir);
            return new StartupPreparation(PrepareStartupType.ReNew);
        }

        if (StartupModeNames.Auto.Equals(startupType, StringComparison.OrdinalIgnoreCase))
        {
            return new StartupPreparation(PrepareStartupType.Auto);
        }

        return new StartupPreparation(PrepareStartupType.Normal);
    }

    /// <summary>
    /// The system's PostgreSQL folder (the parent of its bin folder): the one the setting names, else the default one.
    /// </summary>
    private static string GetSystemPostgresDirectory()
    {
        if (!string.IsNullOrEmpty(SystemBinDirectory))
        {
            return Path.GetDirectoryName(Path.TrimEndingDirectorySeparator(Path.GetFullPath(SystemBinDirectory)));
        }

        return OperatingSystem.IsLinux() ? DatabaseRunInfo.SystemPostgresDir : null;
    }

    /// <summary>Integrated database: copies the shipped server program to the name the profile's server runs under.</summary>
    private static void CopyExe(DatabaseInfo database, ILogger logger)
    {
        Priravio.Diagnostics.Assertion.Assert(database.RunMode == DatabaseRunMode.Integrated);
        if (!File.Exists(database.DatabaseServerQual))
        {
            var source = database.GetExecutablePath(PostgreSqlConstants.Postgres);
            logger.LogInformation("Copy Database app {From} To {To}", source, database.DatabaseServerQual);
            File.Copy(source, database.DatabaseServerQual);
        }
    }

    /// <summary>Copies the folder <paramref name="name"/> of <paramref name="sourceRoot"/> into <paramref name="targetRoot"/>.</summary>
    private static void CopyDataDirectory(ILogger logger, string sourceRoot, string targetRoot, string name)
    {
        try
        {
            CopyDirectory(Path.Combine(sourceRoot, name), Path.Combine(targetRoot, name));
        }
        catch (Exception e)
        {
            logger.LogError(e, "Initialize copy data directory fail: {Message}", e.Message);
            throw new StartupException("Initialize copy data directory fail: " + e.Message, e);
        }
    }

    private static void CopyDirectory(string source, string target)
    {
        Directory.CreateDirectory(target);
        foreach (var file in Directory.GetFiles(source))
        {
            File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
        }

        foreach (var directory in Directory.GetDirectories(source))
        {
            CopyDirectory(directory, Path.Combine(target, Path.GetFileName(directory)));
        }
    }

    private static string GetDeleteDirectoryErrorMessage(string path, Exception e)
    {
        return "Delete existing database directory '" + path + "' fail " + e.Message;
    }

    /// <summary>Deletes the profile's database directory.</summary>
    private static void DeleteDatabaseDirectory(DatabaseInfo database)
    {
        Directory.Delete(database.DatabaseBaseDir, true);
    }

    /// <summary>The NLog level name of the settings' automatic log sending (NLog.config's @(AutoSendLogLevel)).</summary>
    private static string GetAutoSendLogLevel(StartupOption option)
    {
        return (option.DiagnosticOption?.AutoSendLogLevel ?? (option.IsPreview ? LogLevel.Warning : LogLevel.Error)) switch
        {
            LogLevel.Trace => "Trace",
            LogLevel.Debug => "Debug",
            LogLevel.Information => "Info",
            LogLevel.Warning => "Warn",
            LogLevel.Error => "Error",
            LogLevel.Critical => "Critical",
            LogLevel.None => "None",
            _ => "Warn",
        };
    }

    /// <summary>
    /// Initializes the server's data directory with initdb (superuser root with the password of the profile's
    /// <paramref name="configFile"/>, password authentication, UTF-8), unless it holds a database already (the integrated
    /// database comes prepared from the profile template).
    /// </summary>
    private static async Task InitializeDataDirectoryAsync(DatabaseInfo database, string configFile)
    {
        var logger = database.Logger;
        if (File.Exists(Path.Combine(database.DataDirectory, "PG_VERSION")))
        {
            logger.LogInformation("DatabaseStartup database directory '{DataDirectory}' is initialized", database.DataDirectory);
            return;
        }

        Directory.CreateDirectory(database.DatabaseBaseDir);
        var passwordFile = Path.Combine(database.DatabaseBaseDir, "pwfile");
        await File.WriteAllTextAsync(passwordFile, new NpgsqlConnectionStringBuilder(new NHibernate.Cfg.Configuration().Configure(configFile)
            .GetProperty(NHibernate.Cfg.Environment.ConnectionString)).Password);
        await DatabaseProcessUser.GrantDirectoryAsync(database.DatabaseBaseDir);
        var startInfo = new ProcessStartInfo
        {
            WorkingDirectory = database.DatabaseBaseDir,
            FileName = database.GetExecutablePath(PostgreSqlConstants.InitDb),
            CreateNoWindow = true,
            ArgumentList = { "-D", database.DataDirectory, "-U", "root", "-E", "UTF8", "--locale=C", "-A", "scram-sha-256", "--pwfile", passwordFile }
        };
        DatabaseProcessUser.Apply(startInfo);
        logger.LogInformation("DatabaseStartup initdb {FileName} {Arguments}", startInfo.FileName, string.Join(" ", startInfo.ArgumentList));
        var result = await ProcessHelper.RunAsync(startInfo);
        File.Delete(passwordFile);
        if (result.ExitCode != 0)
        {
            throw new StartupException($"Initialize database directory '{database.DataDirectory}' fail, ExitCode: {result.ExitCode}\r\n{result.OutputAll}");
        }
    }

    /// <summary>Whether <paramref name="exception"/> (or one inside it) says that the program's database does not exist.</summary>
    private static bool IsDatabaseMissing(Exception exception)
    {
        for (var e = exception; e != null; e = e.InnerException)
        {
            if (e is PostgresException { SqlState: PostgresErrorCodes.InvalidCatalogName })
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>Stops a server of <paramref name="database"/> that runs (one of an earlier start) before its files change.</summary>
    private async Task ShutdownExistingAsync(DatabaseInfo database, string reason)
    {
        _logger.LogInformation(LogPrefix + " ShutdownOrFindKillByFind {reason}", reason);
        if (File.Exists(database.DatabaseControlQual))
        {
            await database.Evaluator.ShutdownExistingAsync();
        }
    }

    /// <summary>Stops the server process this boot started.</summary>
    private async Task StopProcessAsync(DatabaseInfo database, ProcessRunner process, string reason)
    {
        _logger.LogInformation(LogPrefix + " Shutdown database process {reason}", reason);
        await database.Evaluator.StopAsync(process);
        DatabaseSessionFactoryBuilder.ClearConnectionPools();
    }

    /// <summary>
    /// The arguments of the server's start: through the control tool (pg_ctl start, waiting until the server is ready),
    /// or to the server itself; on the profile's port, on the loopback address only, without a Unix socket.
    /// </summary>
    private static IEnumerable<string> GetServerArguments(DatabaseInfo database)
    {
        if (database.UseControlTool)
        {
            return new[]
            {
                "start", "-w", "-D", database.DataDirectory, "-o",
                $"-p {database.Port} -c listen_addresses=127.0.0.1 -c unix_socket_directories=''",
                "-p", database.DatabaseServerQual
            };
        }

        return new[]
        {
            "-D", database.DataDirectory, "-p", $"{database.Port}", "-c", "listen_addresses=127.0.0.1", "-c",
            "unix_socket_directories="
        };
    }

    /// <summary>
    /// Connects with <paramref name="configFile"/> until the server accepts the connection, the program's database turns
    /// out missing, or <paramref name="cancellation"/> (at the latest after the connect timeout) ends the wait.
    /// </summary>
    private Task<ISessionFactory> WaitForSessionFactoryAsync(string configFile, CancellationTokenSource cancellation)
    {
        cancellation.CancelAfter(ConnectTimeout);
        return Task.Run(new ae { Cancellation = cancellation, Boot = this, ConfigFile = configFile }.ConnectUntilReady);
    }

    private static bool IsConnected(Task<ISessionFactory> connect)
    {
        return connect.IsCompletedSuccessfully;
    }

    /// <summary>The boot's error for a server that did not start or could not be connected to.</summary>
    private Exception CreateStartupError(string message, Exception error, ProcessRunner process, Task<Priravio.Core.Private.ProcessResult> processExit)
    {
        var reason = $"Connect/Setup main database (Port: {_database.Port}, Database Directory: {_database.DatabaseBaseDir}) fail: " +
                     (message ?? error?.Message ?? "Unknown error");
        var startInfo = process.StartInfo;
        var arguments = string.Join(" ", startInfo.ArgumentList);
        if (processExit.IsCompletedSuccessfully)
        {
            var result = processExit.Result;
            return new StartupException($"{reason}\r\nStart database fail: ExitCode:{result.ExitCode}\r\n{result.OutputAll}\r\n" +
                                   $"StartInfo:FileName={startInfo.FileName}, Arguments={arguments}", error);
        }

        return new StartupException($"{reason}\r\nStartInfo:FileName={startInfo.FileName}, Arguments={arguments}", error);
    }

    /// <summary>The configuration file to connect with: the server's (db-setup.config) for a new database, else db.config.</summary>
    private string GetConfigFile(PrepareStartupType type)
    {
        var name = type is PrepareStartupType.New or PrepareStartupType.ReNew ? "db-setup.config" : "db.config";
        return Path.Combine(_dataDirectory.Path, name);
    }

    /// <summary>Starts the server and connects to it with <paramref name="configFile"/>.</summary>
    private async Task<(DatabaseInterface, ISessionFactory)> StartServerAsync(string configFile)
    {
        var (process, sessionFactory) = await StartServerProcessAsync(configFile);
        return (new DatabaseInterface(process, configFile), sessionFactory);
    }

    /// <summary>The server processes of the profile that run now.</summary>
    private DBEvaluatorInfo[] GetInstances()
    {
        return _database.Evaluator.FindInstances().Select(i => new DBEvaluatorInfo(i.Process, i.ExecutablePath)).ToArray();
    }

    /// <summary>Starts the profile's database.</summary>
    private Task<DatabaseBootResult> StartAsync()
    {
        return ConnectDatabaseAsync();
    }

    /// <summary>Sets the program's database up again (after <see cref="DatabaseSchemaNotExistException"/>).</summary>
    private Task<DatabaseBootResult> ReSetupSchemaAsync()
    {
        _logger.LogWarning(LogPrefix + " ReSetupSchema");
        return RenewDatabaseConnectionAsync();
    }

    /// <summary>Starts the database of a new profile: creates the program's database and its schema.</summary>
    private Task<DatabaseBootResult> StartNewAsync()
    {
        return ConnectDatabaseAsync(true);
    }

    /// <summary>
    /// Windows: registers the database server as a service when the settings say the program runs as one.
    /// </summary>
    private void EnsureServiceRegistered(bool queryStatus)
    {
        if (_option.Backend == null || !_option.Backend.InstallAsService || !OperatingSystem.IsWindows())
        {
            return;
        }

        var serviceName = (_option.Backend.ServiceName ?? "DrasaTec_Backend") + "_Database";
        if (queryStatus)
        {
            var query = ProcessHelper.RunAsync(new ProcessStartInfo("sc.exe") { ArgumentList = { "query", serviceName } })
                .GetAwaiter().GetResult();
            if (query.ExitCode == 0)
            {
                return;
            }
        }

        var register = ProcessHelper.RunAsync(new ProcessStartInfo(_database.GetExecutablePath(PostgreSqlConstants.PgCtl))
        {
            ArgumentList = { "register", "-N", serviceName, "-D", _database.DataDirectory, "-o", $"-p {_database.Port}" }
        }).GetAwaiter().GetResult();
        _logger.LogInformation("CreateService, exitCode {ExitCode}, {Output}", register.ExitCode, register.OutputAll);
    }
}
