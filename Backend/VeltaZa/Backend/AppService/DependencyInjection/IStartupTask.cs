namespace VeltaZa.Backend.AppService.DependencyInjection;

/// <summary>
/// A service StartupModule registers as a task of the start (StartupProgressService, TreeWarmupService), run by
/// StartupTaskRunner; one with work at start (SemanticStoreStartupInitializer) has an ExecuteAsync of its own.
/// </summary>
internal interface IStartupTask
{
    Task ExecuteAsync(IStartupContext context) => Task.CompletedTask;
}
