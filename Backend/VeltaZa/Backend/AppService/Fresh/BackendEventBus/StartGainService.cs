namespace VeltaZa.Backend.AppService.Fresh.BackendEventBus;

/// <summary>
/// The start's gain service StartupModule registers.
/// </summary>
internal class StartGainService
{
}
