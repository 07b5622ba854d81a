using VeltaZa.Backend.AppService.DependencyInjection;

namespace VeltaZa.Backend.AppService.StartupProgress.BackendEventBus;

/// <summary>
/// The start's progress service StartupModule registers.
/// </summary>
internal class StartupProgressService : IStartupTask, IStopAware
{
}
