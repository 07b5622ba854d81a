using Lucene.Net.QueryParsers.Classic;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Models;

namespace VeltaZa.Backend.asset.lucene_n;

/// <summary>
/// Runs a search condition over the local file index (<see cref="LocalSearchService"/>): each text in the fields it names
/// (the image tags: the tag words the index cut, RecognitionTags_Token), as a phrase when the whole text is asked for, joined
/// as each asks (must, should, not); the hits are kept to the condition's extensions and folders (a folder left out drops
/// its files). Resolving keeps the hits whose files are still there.
/// </summary>
internal class LexicalSearchIntegration : ISearchIntegration
{
    private const int DefaultTakeCount = 20;

    private static readonly Dictionary<string, string> IndexFields = new(StringComparer.OrdinalIgnoreCase)
    {
        ["RecognitionTags"] = "RecognitionTags_Token",
        ["RecognitionTags_Raw"] = "RecognitionTags_Token"
    };

    private readonly LocalSearchService _localSearchService;

    public LexicalSearchIntegration(LocalSearchService localSearchService)
    {
        _localSearchService = localSearchService;
    }

    public Task<LocalSearchDomain> SearchAsync(PagedQuery condition, LocalSearchCursor? cursor)
    {
        var items = condition.QueryTextGroup?.Items?.Where(item => !string.IsNullOrWhiteSpace(item?.Text)).ToArray();
        if (items == null || items.Length == 0)
        {
            return Task.FromResult(new LocalSearchDomain(string.Empty, 0, Array.Empty<LocalSearchHit>(), null));
        }

        var text = string.Join(" ", items.Select(ToQueryText));
        var take = condition.Pagination?.TakeCount > 0 ? condition.Pagination.TakeCount : DefaultTakeCount;
        var domain = _localSearchService.SearchDomain(text, new SearchRequestContext(take), cursor);
        var hits = domain.Hits.Where(hit => hit.Path != null && IsWanted(condition, hit.Path)).ToArray();
        return Task.FromResult(domain with { Hits = hits });
    }

    public Task<IReadOnlyList<LocalSearchHit>> ResolveAsync(LocalSearchDomain result)
    {
        IReadOnlyList<LocalSearchHit> hits = result.Hits.Where(hit => hit.Id != null && File.Exists(hit.Path)).ToArray();
        return Task.FromResult(hits);
    }

    private static string ToQueryText(VeltaZa.FileSystem.Searching.SearchTextItem item)
    {
        var text = item.SearchMode.HasFlag(KeywordMatchOptions.FullMatch)
            ? "\"" + item.Text.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""
            : "(" + QueryParserBase.Escape(item.Text) + ")";
        var clause = item.FieldNames is { Length: > 0 } fields
            ? "(" + string.Join(" OR ", fields.Select(field => (IndexFields.GetValueOrDefault(field) ?? field) + ":" + text)) + ")"
            : text;
        return item.Occur switch
        {
            SearchOccurrence.Not => "-" + clause,
            SearchOccurrence.Should => clause,
            _ => "+" + clause
        };
    }

    private static bool IsWanted(PagedQuery condition, string path)
    {
        if (condition.AllowExtensions?.Length > 0 && !new VeltaZa.Backend.FileSystem.Searching.AllowedExtensionSet(condition.AllowExtensions).IsMatch(Path.GetExtension(path)))
        {
            return false;
        }

        var filters = condition.DirectoryFilters ?? [];
        if (filters.Any(filter => filter.FilterType == VeltaZa.FileSystem.Searching.DirectoryFilterType.Exclude && DirectoryPathHelper.IsInFilterDirectory(path, filter.Directory)))
        {
            return false;
        }

        var includes = filters.Where(filter => filter.FilterType == VeltaZa.FileSystem.Searching.DirectoryFilterType.Include).ToArray();
        return includes.Length == 0 || includes.Any(filter => DirectoryPathHelper.IsInFilterDirectory(path, filter.Directory));
    }
}
