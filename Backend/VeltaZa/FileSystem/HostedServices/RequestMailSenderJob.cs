using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// Sends the queued request mails after the boot.
/// </summary>
internal class RequestMailSenderJob(HostInitializationTracker tracker, ILogger<RequestMailSenderJob> logger)
    : BootWaitingBackgroundJob(tracker, logger);
