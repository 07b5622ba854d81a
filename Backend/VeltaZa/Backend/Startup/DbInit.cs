/*
 * Prepares the database at startup and connects to it. Profile initialization checks the template
 * directory and stops any running server. It then clears or creates the database directory
 * according to the run mode, copies config templates filled with the port, directory and log-level
 * settings, and initializes the data directory. Connecting chooses a config from the startup mode,
 * starts the server and builds a session factory. Renewing is the same connect, forced into the
 * ReNew config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Startup;
using Priravio.Data;
using Priravio.Startup;
using Priravio.Startup.Init;
using Npgsql;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Startup.Database;

namespace VeltaZa.Backend.Startup;

internal partial class DatabaseBoot
{
    private async Task InitializeProfileAsync(DatabaseInfo database)
    {
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(_logger, "Profile initialize to '{DataDirectory}'", new object[]
        {
            _dataDirectory.ToString()
        });
        // These values go to CopyConfigTemplates together with the three config file names below.
        var settings = new Dictionary<string, object>
        {
            ["Database.Port"] = database.Port,
            ["ProfileDirectory"] = _profileDirectory,
            ["UserDataDirectory"] = _dataDirectory,
            ["AutoSendLogLevel"] = DatabaseBoot.GetAutoSendLogLevel(_option)
        };
        var configFiles = new[] { "db-setup.config", "db.config", "NLog.config" }.ToArray();

        if (!Directory.Exists(_profileTemplateDirectory))
        {
            var missingMessage = "Profile template directory '" + _profileTemplateDirectory + "' not exists!";
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(_logger, missingMessage, Array.Empty<object>());
            throw new StartupException(missingMessage);
        }

        // This is a plain string comparison, so the same folder written with different case or a
        // trailing separator passes this check.
        if (_profileTemplateDirectory == _profileDirectory.Path)
        {
            var sameMessage = "Profile template directory should not same to data directory '" + _profileTemplateDirectory + "'!";
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(_logger, sameMessage, Array.Empty<object>());
            throw new StartupException(sameMessage);
        }

        switch (database.RunMode)
        {
            case DatabaseRunMode.Integrated:
                // The running server is stopped before anything under the database directory is
                // deleted or replaced.
                await ShutdownExistingAsync(database, "ProfileInitialize");
                // Cleanup runs only when the directory exists and holds at least one entry. A
                // missing or empty directory goes straight to copying.
                if (Directory.Exists(database.DatabaseBaseDir) && new DirectoryInfo(database.DatabaseBaseDir).GetFileSystemInfos().Length != 0)
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, "Main database directory already exists.", Array.Empty<object>());
                    // The control file is deleted first, and separately. If that fails, the
                    // directory-deletion message is logged and startup stops before the directory
                    // itself is touched.
                    if (File.Exists(database.DatabaseControlQual))
                    {
                        try
                        {
                            File.Delete(database.DatabaseControlQual);
                        }
                        catch (Exception deleteException)
                        {
                            var deleteMessage = DatabaseBoot.GetDeleteDirectoryErrorMessage(database.DatabaseBaseDir, deleteException);
                            var failure = new StartupException(deleteMessage, deleteException);
                            Microsoft.Extensions.Logging.LoggerExtensions.LogError(_logger, failure, deleteMessage, Array.Empty<object>());
                            throw failure;
                        }
                    }

                    DatabaseBoot.DeleteDatabaseDirectory(database);
                }

                // Only Integrated mode copies the template data directory and the executable.
                // System mode just prepares an empty directory.
                DatabaseBoot.CopyDataDirectory(_logger, _profileTemplateDirectory, _dataDirectory.Path, DataDirectoryName);
                DatabaseBoot.CopyExe(database, _logger);
                break;
            case DatabaseRunMode.System:
                await ShutdownExistingAsync(database, "ProfileInitialize");
                // A missing directory is created. A non-empty one is wiped and recreated. An empty
                // existing directory is left as it is.
                if (!Directory.Exists(database.DatabaseBaseDir))
                {
                    Directory.CreateDirectory(database.DatabaseBaseDir);
                }
                else if (new DirectoryInfo(database.DatabaseBaseDir).GetFileSystemInfos().Length != 0)
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(_logger, "Main database directory already exists.", Array.Empty<object>());
                    DatabaseBoot.DeleteDatabaseDirectory(database);
                    Directory.CreateDirectory(database.DatabaseBaseDir);
                }

                break;
            default:
                // Any run mode other than Integrated or System stops profile initialization here.
                throw new ArgumentOutOfRangeException();
        }

        // The config templates are written after the directory work, in both modes, so the new
        // profile gets fresh copies.
        DatabaseBoot.CopyConfigTemplates(configFiles, settings, _profileTemplateDirectory, _dataDirectory.Path, true);
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(_logger, "Initialize database...", Array.Empty<object>());
        // Initialization always uses the New config, whatever mode the app started in.
        await DatabaseBoot.InitializeDataDirectoryAsync(database, GetConfigFile(VeltaZa.Startup.PrepareStartupType.New));
    }

    private async Task<DatabaseBootResult> ConnectDatabaseAsync(bool renew = false)
    {
        VeltaZa.Startup.PrepareStartupType prepareType;
        // When renew is true, the ReNew config is used and the configured startup mode is ignored.
        if (renew)
        {
            prepareType = VeltaZa.Startup.PrepareStartupType.ReNew;
        }
        else
        {
            prepareType = _startupMode.Type;
        }

        var databaseName = GetConfigFile(prepareType);
        // Only the database state is kept for the result. The second value from StartServerAsync
        // is discarded.
        var (databaseState, _) = await StartServerAsync(databaseName);
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(_logger, "PrepareStartupDatabase.Initialize Done", Array.Empty<object>());
        var parts = GetInstances();
        try
        {
            // The factory gets both the config chosen above and the Normal config.
            var sessionFactory = await DatabaseSessionFactoryBuilder.BuildAsync(_environment, _database, databaseName, GetConfigFile(VeltaZa.Startup.PrepareStartupType.Normal));
            return new DatabaseBootResult(
                new DatabaseEvalResult(_database, sessionFactory, DatabaseConfigurator.eval_c, databaseState, parts));
        }
        catch (Exception connectException)
        {
            // The server has already been started at this point. Any failure while building the
            // session factory is wrapped with the port and directory to help diagnose it.
            throw new StartupException($"Connect database fail after start (Port: {_database.Port}, Database Directory: {_database.DatabaseBaseDir})", connectException);
        }
    }

    private async Task<DatabaseBootResult> RenewDatabaseConnectionAsync()
    {
        return await ConnectDatabaseAsync(true);
    }
}
