using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// Rolls back the entities of unfinished work after the boot.
/// </summary>
internal class EntityRollbackBackgroudJob(HostInitializationTracker tracker, ILogger<EntityRollbackBackgroudJob> logger)
    : BootWaitingBackgroundJob(tracker, logger);
