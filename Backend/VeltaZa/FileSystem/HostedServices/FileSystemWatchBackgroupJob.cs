using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// Watches the search sources' folders after the boot.
/// </summary>
internal class FileSystemWatchBackgroupJob(HostInitializationTracker tracker, ILogger<FileSystemWatchBackgroupJob> logger)
    : BootWaitingBackgroundJob(tracker, logger);
