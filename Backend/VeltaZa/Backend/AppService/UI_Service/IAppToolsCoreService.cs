namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The app tools' core service StartupModule registers (AppToolsCoreService).
/// </summary>
internal interface IAppToolsCoreService
{
}
