namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The search count service StartupModule registers.
/// </summary>
internal class SearchCountService
{
}
