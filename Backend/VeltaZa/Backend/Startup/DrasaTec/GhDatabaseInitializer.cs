/*
 * Builds the command-line arguments that start a local MySQL, MariaDB or PostgreSQL server, and
 * wraps failed starts and connections in GhStartupException messages. ManagerOption picks the
 * argument set from the instance's database option, and the MySQL family starts from the shared
 * list made by DatabaseOption. CheckExist builds its error from the start task's fault, or from
 * its exit code and standard error. StartAsync and EnsureInitializedAsync both prepare the package
 * directory first and then connect, passing false and true to ConnectAsync.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Npgsql;
using Priravio.Core;
using VeltaZa.Core;
using VeltaZa.Startup;
using Directory = System.IO.Directory;
using File = System.IO.File;
using Path = System.IO.Path;

namespace VeltaZa.Backend.Startup.DrasaTec;

/// <summary>
///     归海软件初始化器，用于初始化归海软件的数据库等
/// </summary>
internal partial class GhDatabaseInitializer
{
    public static string EnsureAppDataPath(IHostEnvironment env)
    {
        return EnsureAppDataPath(env.ContentRootPath);
    }
    public static string EnsureAppDataPath(string basePath)
    {
        // Only combines paths and does not create anything; for example, "/srv/app" gives
        // "/srv/app/App_Data/Profile-Template".
        return Path.Combine(basePath, "App_Data", "Profile-Template");
    }

    private string GetStartupMessage(PrepareStartupType type)
    {
        // Reset and Reinstall both get the reinitializing text, and every other startup type gets
        // the starting text.
        return type is PrepareStartupType.Reset or PrepareStartupType.Reinstall
            ? GhStartupTexts.Reinitializing()
            : GhStartupTexts.Starting();
    }

    /// <summary>
    /// A configured AutoSendLogLevel wins; when it or DiagnosticOption is null, preview builds
    /// default to Warning and others to Error, and any undefined enum value falls back to "Warn".
    /// </summary>
    private static string FormatLogLevel(GhDatabaseConfig config) =>
        (config.DiagnosticOption?.AutoSendLogLevel ?? (config.IsPreview ? LogLevel.Warning : LogLevel.Error)) switch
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

    private static List<string> ManagerOption(GhDatabaseInstance instance)
    {
        var option = instance.Option;
        if(option is GhDatabaseOption.Mysql or GhDatabaseOption.MariaDb)
        {
            List<string> opts = DatabaseOption(instance);
            opts.Add("--console");
            var path = Path.Combine(instance.InstallDirectory, "bin");

            // MariaDb always binds to loopback, while MySQL binds only when its bin folder is
            // missing or contains jemalloc.dll.
            if(instance.Option == GhDatabaseOption.MariaDb || !Directory.Exists(path)
                || File.Exists(Path.Combine(path, "jemalloc.dll")))
            {
                opts.Add("--bind-address=127.0.0.1");
            }
            if(GhRuntime.IsStandalone())
            {
                opts.Add("--standalone");
            }
            return opts;
        }

        if(option == GhDatabaseOption.PostgreSql)
        {
            // In the control-tool form, -o passes the port through to the server and the trailing
            // -p names the server executable; for example, port 5432 gives "-o", "-p 5432".
            if(instance.UseControlTool())
            {
                return
                [
                    "start", "-D", instance.DataDirectory, "-o", $"-p {instance.Port}", "-p", instance.ServerExecutable,
                ];
            }
            return ["-D", instance.DataDirectory, "-p", $"{instance.Port}"];
        }

        // Redis, Mongo and any other option have no server arguments here.
        throw new ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Builds a new list on each call, so ManagerOption can append to it safely.
    /// </summary>
    private static List<string> DatabaseOption(GhDatabaseInstance instance) =>
    [
        "--lower_case_table_names=2", "--disable-log-bin","--skip-log-bin",
        "--port", $"{instance.Port}","--datadir", instance.DataDirectory,
    ];

    #region Error Bullets
    private Exception CheckExist(string? e, Exception? e1, GhDatabaseManager manager, Task<GhProcessResult> task)
    {
        // The message text prefers the error string, then the exception's message, and then
        // "Unknown error".
        var message = "Could not connect to database: " + (e ?? e1?.Message ?? "Unknown error");
        var reason = $"Connect/Setup main database ({ck}) fail: {message}";

        // A finished start task means the server process itself failed: a faulted task reports its
        // innermost exception, and otherwise the exit code and stderr are reported.
        if (task.IsCompleted)
        {
            var exception = task.Exception;
            if (exception != null)
            {
                var ex1 = exception.ToInnerException();
                var info = manager.StartInfo;
                return new GhStartupException($"{reason}\r\nStart database fail: {ex1.Message}\r\n" +
                    $"StartInfo:FileName={info.FileName}, Arguments={GhProcessHelper.FormatArguments(info)}", ex1);
            }

            var res = task.Result;
            var startInfo = manager.StartInfo;
            return new GhStartupException($"{reason}\r\nStart database fail: ExitCode:{res.ExitCode}\r\n" +
                $"{res.StandardError}\r\n" +
                $"StartInfo:FileName={startInfo.FileName}, Arguments={GhProcessHelper.FormatArguments(startInfo)}", e1);
        }

        // While the task is still running, the connection error is returned unchanged, or a new
        // exception is made from the message.
        if (e1 == null)
        {
            return new GhStartupException(message);
        }
        return e1;
    }

    private static string FormatDeleteError(string path, Exception e)
    {
        return "Delete existing database directory '" + path + "' fail " + e.Message;
    }
    #endregion

    private static bool IsDatabaseNotExistsException(Exception exception)
    {
        // Both the SQLSTATE and the exact message must match, so a missing database with any other
        // name is not recognised.
        return exception is PostgresException { SqlState: "3D000" }
            && exception.Message == "3D000: database \"drasatec\" does not exist";
    }

    public Task<GhMongoRST> StartAsync()
    {
        InitApplicationPackageDirectory(true);
        return ConnectAsync(false);
    }

    public Task<GhMongoRST> EnsureInitializedAsync()
    {
        InitApplicationPackageDirectory(true);
        return ConnectAsync(true);
    }

    private static void DeleteInstallDirectory(GhDatabaseInstance instance)
    {
        Directory.Delete(instance.InstallDirectory, true);
    }

    private static void CopyDataDirectory(ILogger logger, string sourceRoot, string targetRoot, string name)
    {
        try
        {
            // Copies sourceRoot/name to targetRoot/name; failures are logged and then rethrown
            // wrapped as a startup error.
            GhFileUtility.CopyAllBySingleWrite(Path.Combine(sourceRoot, name), Path.Combine(targetRoot, name));
        }
        catch (Exception e)
        {
            logger.LogError(e, "Initialize copy data directory fail: {Message}", e.Message);
            throw new GhStartupException("Initialize copy data directory fail: " + e.Message, e);
        }
    }
}
