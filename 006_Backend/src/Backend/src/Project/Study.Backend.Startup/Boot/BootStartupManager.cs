using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup;

namespace VeltaZa.Startup;

internal partial class BootStartupManager
{
    /// <summary>
    ///     The boot of the program's data store, started beside the host: checks the profile's startup setting, then prepares
    ///     the database as the setting says.
    /// </summary>
    public static Task<(BootStartupManager, BootStartupResult)> Create(DirectoryPath profileDirectory, string startupType,
        StartupOption startupOption, IConfiguration configuration, IHostEnvironment hostEnvironment,
        NLogLoggerProvider loggerProvider)
    {
        var logger = loggerProvider.CreateLogger("DatabaseStartup");
        logger.LogInformation("Boot {ProfileDirectory}, startup type {StartupType}", profileDirectory.Path, startupType);

        if (startupOption.Backend == null || startupOption.Database == null || string.IsNullOrEmpty(startupOption.DataDirectory))
        {
            return Task.FromResult<(BootStartupManager, BootStartupResult)>(
                (null, BootStartupResult.Failure(50001, "启动配置不完整: Backend, Database, DataDirectory")));
        }

        logger.LogWarning("Database boot is not part of this build yet; the data store is not started");
        return Task.FromResult<(BootStartupManager, BootStartupResult)>(
            (null, BootStartupResult.Failure(50002, "数据存储未启动")));
    }
}
