using Priravio.Core;

namespace VeltaZa.Backend.AppService.Fresh.AutoStartup;

/// <summary>
/// The start's initializer StartupModule registers.
/// </summary>
internal class StartupInitializerService : IStartupInitializer, ITryDisposable
{
}
