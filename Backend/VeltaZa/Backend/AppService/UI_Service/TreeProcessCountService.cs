namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree's processed count StartupModule registers.
/// </summary>
internal class TreeProcessCountService
{
}
