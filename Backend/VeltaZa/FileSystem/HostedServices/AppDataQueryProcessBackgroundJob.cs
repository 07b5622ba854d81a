using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// Processes the queued app-data queries after the boot.
/// </summary>
internal class AppDataQueryProcessBackgroundJob(HostInitializationTracker tracker, ILogger<AppDataQueryProcessBackgroundJob> logger)
    : BootWaitingBackgroundJob(tracker, logger);
