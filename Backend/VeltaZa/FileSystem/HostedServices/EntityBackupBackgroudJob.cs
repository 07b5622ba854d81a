using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// Backs up the entities after the boot.
/// </summary>
internal class EntityBackupBackgroudJob(HostInitializationTracker tracker, ILogger<EntityBackupBackgroudJob> logger)
    : BootWaitingBackgroundJob(tracker, logger);
