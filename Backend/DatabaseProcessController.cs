/*
 * Stops a local database server by running pg_ctl stop against the configured data directory, then
 * escalates to Ctrl+C and finally Kill for processes that are still alive. StopAsync handles
 * either a process this program started or, when none is given, a server started elsewhere; when
 * the current process is elevated it then sweeps any leftover server processes. Leftovers are
 * found by FindInstances, which matches processes by server name and keeps only those whose
 * executable lies under the configured base directory. All members read their settings from the
 * same DatabaseInfo object.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Priravio.Core.Game;
using VeltaZa.Backend.Startup.Database;
using Priravio.Core.Private;

internal class DatabaseProcessController
{
    private readonly DatabaseInfo database;
    /// <summary>
    /// Assigned the same object as database; every member reads its settings and logger through
    /// this field.
    /// </summary>
    private readonly DatabaseInfo context;
    private ILogger logger;

    public DatabaseProcessController(DatabaseInfo database, ILogger logger)
    {
        this.database = database;
        this.logger = logger;
        this.context = database;
    }

    public async Task StopAsync(ProcessRunner databaseProcess)
    {
        if (databaseProcess != null)
        {
            // Counts as stopped only if the process has exited when the stop command returns;
            // there is no further wait before escalating.
            var stopped = await this.TryShutdownAsync(databaseProcess.Process);
            if (!stopped)
            {
                this.logger.LogInformation("Kill database process...");
                // Ctrl+C is tried first, and Kill is used only when it cannot be sent.
                if (!ProcessHelper.TrySendCtrlC(databaseProcess.Process))
                {
                    databaseProcess.Process.Kill();
                }
            }
        }
        else
        {
            this.logger.LogInformation("Try gracefully shutdown database...(Not Associated with current process)");
            try
            {
                // A missing base or data directory gives an exit code of -1 instead of an
                // exception, so that case is logged as a failure below.
                var result = await this.RunStopCommandAsync();
                if (result != null && result.ExitCode == 0)
                {
                    this.logger.LogInformation("Successfully gracefully shutdown database");
                }
                else
                {
                    this.logger.LogError("Failed to shutdown database, Code: {Code}\r\n{OutputAll}", result?.ExitCode, result?.OutputAll);
                }
            }
            catch (Exception e)
            {
                this.logger.LogError(e, "Failed to shutdown database {Message}", e.Message);
            }
        }

        // Runs whatever happened above, so elevated callers also end any remaining owned server
        // processes.
        if (ElevationDetector.IsElevated())
        {
            await this.KillExistingAsync();
        }
    }

    public Task<bool> TryShutdownAsync(ProcessRunner databaseProcess)
    {
        return this.TryShutdownAsync(databaseProcess.Process);
    }

    public async Task<bool> TryShutdownAsync(Process process)
    {
        this.logger.LogInformation("Try gracefully shutdown database... {ProcessId}", process.Id);
        try
        {
            // The exit code is ignored. Success is judged only by HasExited, and exceptions are
            // logged, not rethrown.
            await this.RunStopCommandAsync();
        }
        catch (Exception e)
        {
            this.logger.LogError(e, "Failed to gracefully shutdown database {ProcessId}", process.Id);
        }

        if (process.HasExited)
        {
            this.logger.LogInformation("Successfully gracefully shutdown database {ProcessId}", process.Id);
        }

        return process.HasExited;
    }

    public async Task ShutdownExistingAsync()
    {
        if (ElevationDetector.IsElevated())
        {
            var a = this.FindInstances();
            if (a == null || a.Length <= 0)
            {
                return;
            }

            // Only the first instance gets a graceful stop. KillInstances then goes through all of
            // them and skips any that have already exited.
            await this.TryShutdownAsync(a.First().Process);
            this.KillInstances(a);
        }
        else
        {
            // Without elevation, no processes are listed or killed. Only the stop command is run.
            await this.RunStopCommandAsync();
        }
    }

    private Task KillExistingAsync()
    {
        // KillInstances returns without action on a null or empty array.
        var a = this.FindInstances();
        this.KillInstances(a);
        return Task.CompletedTask;
    }

    private void KillInstances(DatabaseProcessInstance[] instances)
    {
        if (instances != null && instances.Length > 0)
        {
            this.context.Logger.LogWarning("Detected {ProcessesLength} database instance is already running", instances.Length);
            foreach (var c in instances)
            {
                var d = c.ExecutablePath;
                var a = c.Process;
                this.context.Logger.LogInformation("Kill database instance {Pn} {Id}", d, a.Id);
                if (a.HasExited)
                {
                    continue;
                }

                try
                {
                    if (!ProcessHelper.TrySendCtrlC(a))
                    {
                        a.Kill();
                    }
                }
                catch (Exception e)
                {
                    // A failure is logged per instance, so the loop still reaches the remaining
                    // processes.
                    this.context.Logger.LogWarning(e, "Failed kill exists database instance '{Pn}', {ExMessage}", d, e.Message);
                }
            }
        }
    }

    public DatabaseProcessInstance[] FindInstances()
    {
        // An instance whose path could not be read has a null path, and IsOwnedInstance drops it.
        return Process.GetProcessesByName(DatabaseInfo.GetServerName(this.context.Type, this.context.RunMode))
            .Select(process => new DatabaseProcessInstance(process, DatabaseProcessController.GetProcessPath(process)))
            .Where(this.IsOwnedInstance)
            .ToArray();
    }

    private static string GetProcessPath(Process process)
    {
        string a;
        try
        {
            a = ProcessExtensions.GetMainModuleFileName(process);
        }
        catch (Exception)
        {
            // Any failure to read the main module yields null instead of propagating.
            a = null;
        }

        return a;
    }

    public async Task<ProcessResult> RunStopCommandAsync()
    {
        // Both checks return exit code -1 with a message and do not start pg_ctl.
        if (!Directory.Exists(this.context.DatabaseBaseDir))
        {
            return new ProcessResult(-1, new ProcessOutput(null, "Data Directory '" + this.context.DataDirectory + "' not exist."));
        }

        if (!Directory.Exists(this.context.DataDirectory))
        {
            return new ProcessResult(-1, new ProcessOutput(null, "Data Directory '" + this.context.DataDirectory + "' not exist."));
        }

        // Builds the command "pg_ctl stop -D <DataDirectory> -p <DatabaseServerQual>", run from
        // the base directory with no window.
        var d = this.context.GetExecutablePath("pg_ctl");
        return await new ProcessRunner(VeltaZa.Backend.Startup.Database.DatabaseProcessUser.Apply(new ProcessStartInfo
        {
            WorkingDirectory = this.context.DatabaseBaseDir,
            FileName = d,
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
            ArgumentList =
            {
                "stop",
                "-D",
                this.context.DataDirectory,
                "-p",
                this.context.DatabaseServerQual
            }
        }), true, true).RunAsync();
    }

    private bool IsOwnedInstance(DatabaseProcessInstance instance)
    {
        var a = instance.ExecutablePath;
        if (a == null)
        {
            return false;
        }

        // This is a plain prefix test. For example, a base dir of "C:\db\" is trimmed to "C:\db",
        // which matches "C:\db\bin\postgres.exe".
        return a.StartsWith(FilePathHelper.TrimEndSeparators(this.context.DatabaseBaseDir));
    }
}
