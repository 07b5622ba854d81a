using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Graceful shutdown, as 006 ApplicationLifetimeManager does it: the background services are stopped with a budget of
/// 20 seconds before the host goes down. The web server is left running so that the request asking for the shutdown is answered.
/// </summary>
internal class ShutdownHandler : IShutdownHandler
{
    private static readonly TimeSpan s_stopTimeout = TimeSpan.FromSeconds(20);

    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger<ShutdownHandler> _logger;
    private readonly SemaphoreSlim _stopSemaphore = new(1);

    public ShutdownHandler(IServiceProvider serviceProvider, ILogger<ShutdownHandler> logger)
    {
        _serviceProvider = serviceProvider;
        _logger = logger;
    }

    public async Task<bool> GracefulShutdownAsync()
    {
        await _stopSemaphore.WaitAsync();
        try
        {
            _logger.LogInformation("Shutdown...");
            var services = _serviceProvider.GetServices<IHostedService>().OfType<BackgroundService>().ToArray();
            using var cancellation = new CancellationTokenSource(s_stopTimeout);
            try
            {
                await Task.WhenAll(services.Select(service => service.StopAsync(cancellation.Token)));
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Some BackgroundService graceful stop fail: {EMessage}", e.Message);
                return false;
            }

            return !cancellation.IsCancellationRequested;
        }
        finally
        {
            _stopSemaphore.Release();
        }
    }
}
