namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The specific tree service StartupModule registers (SpecificTreeService).
/// </summary>
internal interface ISpecificTreeService
{
}
