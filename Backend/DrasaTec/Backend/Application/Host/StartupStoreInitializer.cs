/*
 * At startup, asks the store initialization service to initialize three state stores, logging each
 * request and its reason at debug level. Each call is awaited before the next one starts.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace DrasaTec.Backend.Application.Host;

internal class StartupStoreInitializer : IStartupInitializer
{
    private readonly IStoreInitializationService _storeInitializationService;
    private readonly ILogger<StartupStoreInitializer> _logger;

    public StartupStoreInitializer(IStoreInitializationService storeInitializationService, ILogger<StartupStoreInitializer> logger)
    {
        _storeInitializationService = storeInitializationService;
        _logger = logger;
    }

    public async Task InitializeAsync(StartupContext context)
    {
        // Order matters: pause state comes first because the reason says pause-aware services read
        // it during startup, and performance limits come last, after global runtime state.
        await InitializeStoreAsync<PauseState>(context, "pause-aware services read this during startup");
        await InitializeStoreAsync<GlobalRuntimeState>(context, "global runtime state");
        await InitializeStoreAsync<PerformanceLimitState>(context, "lexical/index services depend on performance limits");
    }

    private async Task InitializeStoreAsync<TState>(StartupContext context, string reason) where TState : class, new()
    {
        _logger.LogDebug("Startup store init request {StateType} Reason:{Reason}", typeof(TState).FullName, reason);
        // Passes the startup context's cancellation token and this class's type along with the
        // state type.
        await _storeInitializationService.InitializeAsync<TState>(context.GetCancellationToken(), typeof(StartupStoreInitializer));
    }
}
