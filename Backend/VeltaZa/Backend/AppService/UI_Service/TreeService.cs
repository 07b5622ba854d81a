namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree service StartupModule registers.
/// </summary>
internal class TreeService
{
}
