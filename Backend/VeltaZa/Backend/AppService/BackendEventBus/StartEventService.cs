namespace VeltaZa.Backend.AppService.BackendEventBus;

/// <summary>
/// The start's event service StartupModule registers.
/// </summary>
internal class StartEventService
{
}
