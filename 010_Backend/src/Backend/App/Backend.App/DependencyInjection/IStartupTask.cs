namespace VeltaZa.Backend.AppService.DependencyInjection;

/// <summary>
/// A service StartupModule registers as a task of the start (StartupProgressService, TreeWarmupService).
/// </summary>
internal interface IStartupTask
{
}
