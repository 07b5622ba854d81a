namespace VeltaZa.Backend.AppService.DependencyInjection;

/// <summary>
/// A service StartupModule registers as one aware of the program's stop (StartupProgressService, SnapshotCollector).
/// </summary>
internal interface IStopAware
{
}
