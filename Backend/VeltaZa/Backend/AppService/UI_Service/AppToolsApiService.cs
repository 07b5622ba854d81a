namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The app tools' API service StartupModule registers.
/// </summary>
internal class AppToolsApiService
{
}
