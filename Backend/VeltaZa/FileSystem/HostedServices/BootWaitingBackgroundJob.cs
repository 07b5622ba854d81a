using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.FileSystem.HostedServices;

/// <summary>
/// A background job of the HTTP host: it waits for the boot of the data store, then does its work as long as the host runs.
/// </summary>
internal abstract class BootWaitingBackgroundJob(HostInitializationTracker tracker, ILogger logger) : BackgroundService
{
    protected ILogger Logger { get; } = logger;

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        BootStartupResult result;
        try
        {
            result = await tracker.BootTask.WaitAsync(stoppingToken);
        }
        catch (OperationCanceledException)
        {
            return;
        }
        catch (Exception ex)
        {
            Logger.LogWarning(ex, "{Job}: boot failed, job not started", GetType().Name);
            return;
        }

        if (!result.IsSuccess)
        {
            Logger.LogWarning("{Job}: boot ended with {Result}, job not started", GetType().Name, result);
            return;
        }

        Logger.LogInformation("{Job} started", GetType().Name);
        await RunAsync(stoppingToken);
    }

    protected virtual Task RunAsync(CancellationToken stoppingToken) => Task.CompletedTask;
}
