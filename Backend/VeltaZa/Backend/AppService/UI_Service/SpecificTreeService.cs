namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The specific tree service StartupModule registers.
/// </summary>
internal class SpecificTreeService : ISpecificTreeService
{
}
