namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The app tools service StartupModule registers.
/// </summary>
internal class AppToolsService
{
}
