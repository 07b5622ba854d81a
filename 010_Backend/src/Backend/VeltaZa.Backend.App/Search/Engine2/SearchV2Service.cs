using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.asset.lucene_n;

namespace VeltaZa.Backend.Search.Engine2;

/// <summary>
/// Runs a file search (gh_eval_apq): the texts of the query go to the engines it asks (the lexical index), the hits are kept
/// to the folders and extensions it asks for, and one page of them comes back as file results.
/// </summary>
internal class SearchV2Service
{
    private const int DefaultTakeCount = 20;

    private readonly IServiceProvider _serviceProvider;

    public SearchV2Service(IServiceProvider serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    public async Task<gh_eval_ab8<gh_eval_aup>> SearchV2Async(gh_eval_a1z query)
    {
        var skip = Math.Max(0, query.Pagination?.SkipCount ?? 0);
        var take = query.Pagination?.TakeCount > 0 ? query.Pagination.TakeCount : DefaultTakeCount;
        var pagination = new gh_eval_aca(skip, take);

        var texts = query.QueryTextGroup?.Items?
            .Select(item => item.Text)
            .Where(text => !string.IsNullOrWhiteSpace(text))
            .ToArray();
        if (texts == null || texts.Length == 0 || !AsksLexical(query.SearchEngineSources))
        {
            return new PaginatedResult<gh_eval_aup>(pagination, 0, Array.Empty<gh_eval_aup>());
        }

        var filtered = HasFilters(query);
        var candidates = filtered ? Math.Max(200, skip + take + 200) : skip + take;
        var lexical = _serviceProvider.GetRequiredService<LexicalSearchService>();
        var response = await lexical.Search(new LexicalSearchRequest(new[] { string.Join(" ", texts) }),
            new SearchRequestContext(candidates));
        var domain = response.Domains.Single().Domain;

        var hits = domain.Hits.Where(hit => hit.Path != null && IsWanted(query, hit.Path)).ToArray();
        var total = filtered ? hits.Length : domain.TotalHits;
        var items = hits.Skip(skip).Take(take)
            .Select(hit => new gh_eval_aup(ReadFile(hit), null, nameof(gh_eval_it.Lexical), hit.Score))
            .ToArray();
        return new PaginatedResult<gh_eval_aup>(pagination, total, items);
    }

    private static bool AsksLexical(gh_eval_it[] sources)
    {
        if (sources == null || sources.Length == 0)
        {
            return true;
        }

        return sources.Any(source => source == gh_eval_it.Default || source.HasFlag(gh_eval_it.Lexical));
    }

    private static bool HasFilters(gh_eval_a1z query)
    {
        return query.AllowExtensions?.Length > 0 || query.DirectoryFilters?.Length > 0;
    }

    private static bool IsWanted(gh_eval_a1z query, string path)
    {
        if (query.AllowExtensions?.Length > 0 && !new VeltaZa.Backend.FileSystem.Searching.AllowedExtensionSet(query.AllowExtensions).IsMatch(Path.GetExtension(path)))
        {
            return false;
        }

        if (query.DirectoryFilters?.Length > 0 && !query.DirectoryFilters.Any(filter => gh_eval_ac1.eval_g(path, filter.Directory)))
        {
            return false;
        }

        return true;
    }

    private static gh_eval_oo ReadFile(LocalSearchHit hit)
    {
        var info = new FileInfo(hit.Path);
        if (info.Exists)
        {
            return gh_eval_awo.eval_a(info, hit.Id, null);
        }

        return new gh_eval_awl
        {
            Id = hit.Id,
            Name = Path.GetFileName(hit.Path),
            Extension = Path.GetExtension(hit.Path),
            Directory = Path.GetDirectoryName(hit.Path),
            FileType = gh_eval_ok.File
        };
    }
}
