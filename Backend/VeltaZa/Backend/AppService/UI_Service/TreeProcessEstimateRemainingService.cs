namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree processing's remaining time StartupModule registers.
/// </summary>
internal class TreeProcessEstimateRemainingService
{
}
