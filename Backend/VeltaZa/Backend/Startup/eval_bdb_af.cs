/*
 * Prepares the database half of backend startup. It checks the user's startup options, works out
 * the app, profile and data directories and a startup mode, and builds the database run context.
 * In new mode it wipes and reinitializes the profile, registers the service and starts fresh.
 * Otherwise it starts the existing database. If the schema is missing it tries a schema re-setup,
 * and if that fails too it deletes the database directory and rethrows. ReinitializeProfileAsync
 * stops any running instance, deletes the profile's data folders, then initializes the profile
 * again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Hosting;
using NLog.Extensions.Logging;
using System.IO;
using VeltaZa;
using System.Text.Json;
using Priravio.Startup.Init;
using VeltaZa.Backend.Application.Startup;
using Priravio.Startup;
using VeltaZa.Backend.Startup.Database;

namespace VeltaZa.Backend.Startup
{
internal partial class DatabaseBoot
{
      /// <summary>
      /// Returns the boot instance together with its result so the caller can keep using the
      /// prepared context. The options must be non-null and carry Backend, Database and a non-empty
      /// DataDirectory, and profileDirectory must be non-null.
      /// </summary>
      public static async Task<(DatabaseBoot, DatabaseBootResult)> PrepareStartupAsync(StartupOption userAppOption, NLogLoggerProvider loggerProvider, DirectoryPath profileDirectory, Microsoft.Extensions.Hosting.IHostEnvironment envType, string startupTypeText, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            if (userAppOption == null)
            {
                throw new ArgumentNullException("userAppOption");
            }
            var logger = loggerProvider.CreateLogger("PrepareStartup");
            // Serialized once and reused in both the invalid-options message and the startup log
            // line.
            string settingJson = userAppOption != null ? JsonTextHelper.Serialize<StartupOption>(userAppOption) : null;
            if (userAppOption == null || userAppOption.Backend == null || userAppOption.Database == null || string.IsNullOrEmpty(userAppOption.DataDirectory))
            {
                // The message says "setting is null" when the serialized text is empty, and
                // otherwise puts the full JSON on its own line.
                throw new StartupException($"Invalid ProfileSetting '{profileDirectory}': {(string.IsNullOrEmpty(settingJson) ? "setting is null" : "\r\n" + settingJson)}");
            }
            if (profileDirectory == null)
            {
                throw new ArgumentNullException("profileDirectory");
            }
            string appDirectory = DatabaseBoot.ResolveContentRootPath(envType);
            DirectoryPath dataDirectory = profileDirectory;
            // Database files for this profile go in the DataDirectoryName subfolder under the
            // profile directory.
            DatabaseBaseInfo databaseOption = DatabaseBoot.CreateBaseInfo(userAppOption.Database, System.IO.Path.Combine(dataDirectory.Path, DatabaseBoot.DataDirectoryName));
            StartupPreparation startupMode = DatabaseBoot.ResolveStartupMode(startupTypeText, databaseOption, logger);
            // The run info gets two DataDirectoryName folders, one under the app content root and
            // one from the profile's database option, plus the system Postgres directory.
            DatabaseRunInfo startupProfile = DatabaseInfo.GetRunInfo(startupMode.Type, System.IO.Path.Combine(appDirectory, DatabaseBoot.DataDirectoryName), databaseOption, DatabaseBoot.GetSystemPostgresDirectory());
            bool isAdmin = ElevationDetector.IsElevated();
            DatabaseInfo startupType = new DatabaseInfo(databaseOption, isAdmin, startupProfile, logger);
            DatabaseBootContext startupContext = new DatabaseBootContext(userAppOption, startupTypeText, profileDirectory, dataDirectory, appDirectory, startupType);
            // Later checks such as RunMode and CopyExe read the database info as the context holds
            // it, not the locally built instance.
            startupType = startupContext.Database;
            string version = AssemblyVersionInfo.GetFileVersion();
            logger.LogInformation("Startup Version: {Ver},StartupType: {StartupType}, startupMode: {StartupMode}, isAdmin: {IsAdmin}, ProfileDirectory: {ProfileDirectory}, DataDirectory: {DataDirectory} Config:\\r\\n{ProfileJson}", version, startupTypeText, startupMode, ElevationDetector.IsElevated(), profileDirectory.ToString(), dataDirectory.ToString(), settingJson);
            DatabaseBoot preStartup = new DatabaseBoot(startupContext, logger, configuration, envType, startupMode);
            // In new mode the profile is wiped and reinitialized before the service is registered
            // and the fresh start runs.
            if (startupMode.IsNew()) await preStartup.ReinitializeProfileAsync();
            DatabaseBootResult startupResult;
            if (startupMode.IsNew())
            {
                preStartup.EnsureServiceRegistered(false);
                startupResult = await preStartup.StartNewAsync();
            }
            else
            {
                // The executable is copied before starting only when RunMode still has its default
                // value.
                if (startupType.RunMode == default)
                {
                    DatabaseBoot.CopyExe(startupType, logger);
                }
                try
                {
                    startupResult = await preStartup.StartAsync();
                }
                catch (DatabaseSchemaNotExistException schemaException)
                {
                    ExceptionLogHelper.LogException(logger, schemaException, null);
                    try
                    {
                        // A missing schema is not fatal at first: the schema is set up again and
                        // that result is used instead.
                        startupResult = await preStartup.ReSetupSchemaAsync();
                    }
                    catch (Exception setupException)
                    {
                        logger.LogError(setupException, "DatabaseStartup  Start database process  failed , DatabaseSchemaNotExistException & ReSetupSchema fail");
                        try
                        {
                            // Deleting the database directory is a last-ditch cleanup. If the
                            // delete fails it is only logged, and the bare throw below rethrows
                            // the setup exception with its stack intact.
                            DatabaseBoot.DeleteDatabaseDirectory(startupContext.Database);
                        }
                        catch (Exception deleteException)
                        {
                            logger.LogError(deleteException, "DatabaseStartup  Start database process  failed , DeleteDatabase fail");
                        }
                        throw;
                    }
                }
            }
            logger.LogInformation("PreStartup Done");
            return (preStartup, startupResult);
        }

      internal async Task ReinitializeProfileAsync()
        {
            // Shuts down the existing instance first, so nothing is still running against the
            // directories that are about to be deleted.
            await ShutdownExistingAsync(_database, "ProfileInitialize");
            string[] directories = new string[] {
                System.IO.Path.Combine(_dataDirectory.Path, "Ntfs"),
                System.IO.Path.Combine(_dataDirectory.Path, "FileIndex"),
                System.IO.Path.Combine(_dataDirectory.Path, "FastChange"),
                _database.DatabaseBaseDir
            };
            foreach (string directory in directories)
            {
                // Directories that don't exist are skipped, so a profile that never had these
                // folders reinitializes without error.
                if (!System.IO.Directory.Exists(directory))
                {
                    continue;
                }
                try
                {
                    System.IO.Directory.Delete(directory, recursive: true);
                }
                catch (Exception ex)
                {
                    // The first deletion failure is wrapped, logged and thrown. Any remaining
                    // directories are left alone and profile initialization does not run.
                    var error = new StartupException(DatabaseBoot.GetDeleteDirectoryErrorMessage(directory, ex), ex);
                    ExceptionLogHelper.LogException(_logger, error, null);
                    throw error;
                }
            }
            await InitializeProfileAsync(_database);
        }
}
}
