using VeltaZa.Backend.AppService.DependencyInjection;

namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's warm-up, a startup task StartupModule registers.
/// </summary>
internal class TreeWarmupService : IStartupTask
{
}
