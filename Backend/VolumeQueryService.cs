using VeltaZa.Backend.FileSystem;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa.FileSystem.Searching;
using DordeTo;

/// <summary>
/// The query service (VolumeQueryService; the search controller's query builder, the similar search BoxService's search context
/// provider). Declared nowhere; written from the file search use case's calls (003 FileSearchUseCase): it builds a
/// file-name query (eval_a: the text, the page, the directory filters) and runs it (eval_d) over the NTFS volume indexes of
/// the volume provider VolumeProvider, each through its accessor VolumeIndexAccessor, keeping the hits the filters pass, best first.
/// For the similar search it makes a query's search context (eval_a) and its search request (eval_d).
/// </summary>
internal class VolumeQueryService
{
	private readonly VolumeProvider _volumes;

	public VolumeQueryService(VolumeProvider volumes)
	{
		_volumes = volumes;
	}

	public VolumeNameSearchRequest BuildQuery(string query, Priravio.Collections.Pagination.Pagination pagination, KeywordMatchOptions mode, SearchTimeRange timeRange, SearchDirectoryFilters filters, FileQueryOptions options)
	{
		return new VolumeNameSearchRequest(query, pagination) { DirectoryFilters = filters };
	}

	public Task<SearchContextResult> GetSearchContextAsync(PagedQuery input, FileSystemFilterStore options)
	{
		return Task.FromResult(new SearchContextResult(new FileSearchContext(input)));
	}

	public Task<SearchQueryDefinition> CreateSearchRequestAsync(FileSearchContext context)
	{
		return Task.FromResult(new SearchQueryDefinition(context));
	}

	public async Task<ScoredHit<UsnRecordListItem>[]> SearchAsync(VolumeNameSearchRequest query)
	{
		var hits = new List<ScoredHit<UsnRecordListItem>>();
		using var scope = new VolumeSearchScope();
		foreach (var accessor in _volumes.GetAccessors())
		{
			var page = await accessor.SearchByNameAsync(query, scope);
			hits.AddRange(page.Where(hit => query.DirectoryFilters == null || query.DirectoryFilters.Passes(hit.Item.Path)));
		}
		return hits.OrderByDescending(hit => hit.Score).ToArray();
	}
}
