namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The app tools' core service StartupModule registers.
/// </summary>
internal class AppToolsCoreService : IAppToolsCoreService
{
}
