/*
 * Runs at startup and asks the file-system store to initialize the state for the semantic
 * aggregated index type, after logging a debug line. It passes the startup context's identity and
 * this initializer's type along with the request.
 */
using Microsoft.Extensions.Logging;
using Priravio.DependencyInjection;
using VeltaZa.Backend.AI.Semantic.Model;
using VeltaZa.Backend.FileSystem.Store;

namespace VeltaZa.Backend.AI.Semantic.App.Reindex;

/// <summary>
/// Startup task that makes sure the semantic store states exist.
/// </summary>
[DependsOn(typeof(FileSystemStoreStartupTask))]
internal class SemanticStoreStartupInitializer : IStartupTask
{
    private readonly IFileSystemStore _fileSystemStore;
    private readonly ILogger<SemanticStoreStartupInitializer> _logger;

    public SemanticStoreStartupInitializer(
        IFileSystemStore fileSystemStore,
        ILogger<SemanticStoreStartupInitializer> logger)
    {
        _fileSystemStore = fileSystemStore;
        _logger = logger;
    }

    public async Task ExecuteAsync(IStartupContext context)
    {
        // Each state type needs its own call here, so a new semantic state type needs another
        // line.
        await _EnsureStateStoreInitializedAsync<SemanticAggregatedIndexState>(context, "semantic aggregated index state");
    }

    /// <summary>
    /// The reason text is used only in the debug log message.
    /// </summary>
    private async Task _EnsureStateStoreInitializedAsync<TState>(IStartupContext context, string reason)
        where TState : class, new()
    {
        _logger.LogDebug("Startup store init request {StateType} Reason:{Reason}", typeof(TState).FullName, reason);
        await _fileSystemStore.InitializeStateAsync<TState>(
            context.GetIdentity(),
            typeof(SemanticStoreStartupInitializer));
    }
}
