namespace VeltaZa.Backend.AppService.Fresh.AutoStartup;

/// <summary>
/// The start's initializer StartupModule registers (StartupInitializerService).
/// </summary>
internal interface IStartupInitializer
{
}
