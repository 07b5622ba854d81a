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
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(ce, "Profile initialize to '{DataDirectory}'", new object[]
        {
            cd.ToString()
        });
        var settings = new Dictionary<string, object>
        {
            ["Database.Port"] = database.c,
            ["ProfileDirectory"] = cf,
            ["UserDataDirectory"] = cd,
            ["AutoSendLogLevel"] = DatabaseBoot.GetAutoSendLogLevel(ch)
        };
        var configFiles = new[] { "db-setup.config", "db.config", "NLog.config" }.ToArray();

        if (!Directory.Exists(cm))
        {
            var missingMessage = "Profile template directory '" + cm + "' not exists!";
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(ce, missingMessage, Array.Empty<object>());
            throw new StartupException(missingMessage);
        }

        if (cm == cf.Path)
        {
            var sameMessage = "Profile template directory should not same to data directory '" + cm + "'!";
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(ce, sameMessage, Array.Empty<object>());
            throw new StartupException(sameMessage);
        }

        switch (database.RunMode)
        {
            case DatabaseRunMode.Integrated:
                await ShutdownExistingAsync(database, "ProfileInitialize");
                if (Directory.Exists(database.DatabaseBaseDir) && new DirectoryInfo(database.DatabaseBaseDir).GetFileSystemInfos().Length != 0)
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(ce, "Main database directory already exists.", Array.Empty<object>());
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
                            Microsoft.Extensions.Logging.LoggerExtensions.LogError(ce, failure, deleteMessage, Array.Empty<object>());
                            throw failure;
                        }
                    }

                    DatabaseBoot.DeleteDatabaseDirectory(database);
                }

                DatabaseBoot.CopyDataDirectory(ce, cm, cd.Path, DataDirectoryName);
                DatabaseBoot.CopyExe(database, ce);
                break;
            case DatabaseRunMode.System:
                await ShutdownExistingAsync(database, "ProfileInitialize");
                if (!Directory.Exists(database.DatabaseBaseDir))
                {
                    Directory.CreateDirectory(database.DatabaseBaseDir);
                }
                else if (new DirectoryInfo(database.DatabaseBaseDir).GetFileSystemInfos().Length != 0)
                {
                    Microsoft.Extensions.Logging.LoggerExtensions.LogWarning(ce, "Main database directory already exists.", Array.Empty<object>());
                    DatabaseBoot.DeleteDatabaseDirectory(database);
                    Directory.CreateDirectory(database.DatabaseBaseDir);
                }

                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        DatabaseBoot.CopyConfigTemplates(configFiles, settings, cm, cd.Path, true);
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(ce, "Initialize database...", Array.Empty<object>());
        await DatabaseBoot.InitializeDataDirectoryAsync(database);
    }

    private async Task<DatabaseBootResult> ConnectDatabaseAsync(bool renew = false)
    {
        VeltaZa.Startup.PrepareStartupType prepareType;
        if (renew)
        {
            prepareType = VeltaZa.Startup.PrepareStartupType.ReNew;
        }
        else
        {
            prepareType = ck.Type;
        }

        var databaseName = GetConfigFile(prepareType);
        var (databaseState, _) = await StartServerAsync(databaseName);
        Microsoft.Extensions.Logging.LoggerExtensions.LogInformation(ce, "PrepareStartupDatabase.Initialize Done", Array.Empty<object>());
        var parts = GetInstances();
        try
        {
            var sessionFactory = await DatabaseSessionFactoryBuilder.BuildAsync(cj, cl, databaseName, GetConfigFile(VeltaZa.Startup.PrepareStartupType.Normal));
            return new DatabaseBootResult(
                new DatabaseEvalResult(cl, sessionFactory, DatabaseConfigurator.eval_c, databaseState, parts));
        }
        catch (Exception connectException)
        {
            throw new StartupException($"Connect database fail after start (Port: {cl.c}, Database Directory: {cl.DatabaseBaseDir})", connectException);
        }
    }

    private async Task<DatabaseBootResult> RenewDatabaseConnectionAsync()
    {
        return await ConnectDatabaseAsync(true);
    }
}
