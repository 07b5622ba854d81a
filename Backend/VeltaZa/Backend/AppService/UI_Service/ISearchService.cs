namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The search service StartupModule registers (SearchService).
/// </summary>
internal interface ISearchService
{
}
