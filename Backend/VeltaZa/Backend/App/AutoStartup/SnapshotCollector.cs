using VeltaZa.Backend.AppService.DependencyInjection;

namespace VeltaZa.Backend.App.AutoStartup;

/// <summary>
/// The snapshots' collector StartupModule registers.
/// </summary>
internal class SnapshotCollector : IStopAware
{
}
