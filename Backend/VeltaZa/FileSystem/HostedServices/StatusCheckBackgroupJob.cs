using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// Checks the program's status after the boot.
/// </summary>
internal class StatusCheckBackgroupJob(HostInitializationTracker tracker, ILogger<StatusCheckBackgroupJob> logger)
    : BootWaitingBackgroundJob(tracker, logger);
