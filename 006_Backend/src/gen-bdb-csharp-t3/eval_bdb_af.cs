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
      public static async Task<(DatabaseBoot, DatabaseBootResult)> PrepareStartupAsync(StartupOption userAppOption, NLogLoggerProvider loggerProvider, DirectoryPath profileDirectory, Microsoft.Extensions.Hosting.IHostEnvironment envType, string startupTypeText, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            if (userAppOption == null)
            {
                throw new ArgumentNullException("userAppOption");
            }
            var logger = loggerProvider.CreateLogger("PrepareStartup");
            string settingJson = userAppOption != null ? JsonTextHelper.eval_a<StartupOption>(userAppOption) : null;
            if (userAppOption == null || userAppOption.Backend == null || userAppOption.Database == null || string.IsNullOrEmpty(userAppOption.DataDirectory))
            {
                throw new StartupException($"Invalid ProfileSetting '{profileDirectory}': {(string.IsNullOrEmpty(settingJson) ? "setting is null" : "\r\n" + settingJson)}");
            }
            if (profileDirectory == null)
            {
                throw new ArgumentNullException("profileDirectory");
            }
            string appDirectory = DatabaseBoot.eval_a(envType);
            DirectoryPath dataDirectory = profileDirectory;
            DatabaseBaseInfo databaseOption = DatabaseBoot.eval_a(userAppOption.Database, System.IO.Path.Combine(dataDirectory.Path, DatabaseBoot.eval_q));
            gh_eval_bdp startupMode = DatabaseBoot.eval_a(startupTypeText, databaseOption, logger);
            DatabaseRunInfo startupProfile = DatabaseInfo.GetRunInfo(startupMode.Type, System.IO.Path.Combine(appDirectory, DatabaseBoot.eval_q), databaseOption, DatabaseBoot.eval_i());
            bool isAdmin = ElevationDetector.eval_d();
            DatabaseInfo startupType = new DatabaseInfo(databaseOption, isAdmin, startupProfile, logger);
            DatabaseBootContext startupContext = new DatabaseBootContext(userAppOption, startupTypeText, profileDirectory, dataDirectory, appDirectory, startupType);
            startupType = startupContext.eval_f;
            string version = AssemblyVersionInfo.GetFileVersion();
            logger.LogInformation("Startup Version: {Ver},StartupType: {StartupType}, startupMode: {StartupMode}, isAdmin: {IsAdmin}, ProfileDirectory: {ProfileDirectory}, DataDirectory: {DataDirectory} Config:\\r\\n{ProfileJson}", version, startupTypeText, startupMode, ElevationDetector.eval_d(), profileDirectory.ToString(), dataDirectory.ToString(), settingJson);
            DatabaseBoot preStartup = new DatabaseBoot(startupContext, logger, configuration, envType, startupMode);
            if (startupMode.IsNew()) await preStartup.ReinitializeProfileAsync();
            DatabaseBootResult startupResult;
            if (startupMode.IsNew())
            {
                preStartup.eval_b(false);
                startupResult = await preStartup.eval_h();
            }
            else
            {
                if (startupType.RunMode == default)
                {
                    DatabaseBoot.eval_a(startupType, logger);
                }
                try
                {
                    startupResult = await preStartup.eval_b();
                }
                catch (DatabaseSchemaNotExistException schemaException)
                {
                    ExceptionLogHelper.eval_a(logger, schemaException, null);
                    try
                    {
                        startupResult = await preStartup.eval_g();
                    }
                    catch (Exception setupException)
                    {
                        logger.LogError(setupException, "DatabaseStartup  Start database process  failed , DatabaseSchemaNotExistException & ReSetupSchema fail");
                        try
                        {
                            DatabaseBoot.eval_d(startupContext.eval_f);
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
            await eval_a(cl, "ProfileInitialize");
            string[] directories = new string[] {
                System.IO.Path.Combine(cd.Path, "Ntfs"),
                System.IO.Path.Combine(cd.Path, "FileIndex"),
                System.IO.Path.Combine(cd.Path, "FastChange"),
                cl.eval_a
            };
            foreach (string directory in directories)
            {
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
                    var error = new StartupException(DatabaseBoot.eval_a(directory, ex), ex);
                    ExceptionLogHelper.eval_a(ce, error, null);
                    throw error;
                }
            }
            await InitializeProfileAsync(cl);
        }
}
}
