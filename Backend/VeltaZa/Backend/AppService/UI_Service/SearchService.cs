namespace VeltaZa.Backend.AppService.UI_Service;

/// <summary>
/// The search service StartupModule registers.
/// </summary>
internal class SearchService : ISearchService
{
}
