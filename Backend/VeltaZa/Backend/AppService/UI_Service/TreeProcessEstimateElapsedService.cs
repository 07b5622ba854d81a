namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The tree processing's elapsed time StartupModule registers.
/// </summary>
internal class TreeProcessEstimateElapsedService
{
}
