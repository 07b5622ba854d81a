using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Backend.Search.Contracts.Models;

/// <summary>
/// The searches of api/Search/[action] that the partials and the self-test suites call and no partial declares: SearchV2
/// (a file query), SearchTree (a query tree of keywords), and the similar-files search MoreSimilarPrivate.
/// </summary>
internal partial class SearchController
{
    private const int SimilarKeywordCount = 20;

    [HttpPost]
    public async Task<ActionResult<gh_eval_ab8<gh_eval_aup>>> SearchV2(gh_eval_a1z query)
    {
        if (!IsConditionMatched(new gh_eval_arb(query)))
        {
            return BadRequest(AllExcludedConditionsMessage);
        }

        return Ok(await SearchV2Async(query));
    }

    /// <summary>
    /// Runs a file query over the program's search (the searcher gh_eval_apq, with its subscription and trial checks).
    /// </summary>
    internal async Task<gh_eval_ab8<gh_eval_aup>> SearchV2Async(gh_eval_a1z query)
    {
        _lastSearchId = Guid.NewGuid().ToString("N");
        var result = await new gh_eval_apq(_serviceProvider).SearchV2Async(query);
        _searchCache.eval_a.Set(_lastSearchId, result, _searchCache.SlidingWindowPolicy);
        return result;
    }

    /// <summary>
    /// A query tree: its keywords joined by their groups' operators become one text in the query language.
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<gh_eval_ab8<SearchTreeResultItem>>> SearchTree(SearchTreeQueryInput input)
    {
        var text = input?.Query == null ? null : ToQueryText(input.Query);
        if (string.IsNullOrWhiteSpace(text))
        {
            return BadRequest(AllExcludedConditionsMessage);
        }

        var query = gh_eval_a1z.Create(gh_eval_jr.Empty, text, default, input.Pagination);
        query.AllowExtensions = input.AllowExtensions;
        query.SearchEngineSources = input.SearchEngineSources?
            .Select(name => Enum.TryParse<gh_eval_it>(name, true, out var source) ? source : (gh_eval_it?)null)
            .Where(source => source.HasValue).Select(source => source.Value).ToArray();
        var page = await SearchV2Async(query);
        var items = page.Items.Select(item => new SearchTreeResultItem { Id = item.Id, Name = item.Name, FullPath = item.Path, Score = item.Score }).ToArray();
        return Ok(new PaginatedResult<SearchTreeResultItem>(new gh_eval_aca(page.Pagination, page.Pagination.Total), items));
    }

    private static string ToQueryText(SearchTreeNode node)
    {
        if (node.Kind == SearchTreeNodeKind.KeywordLeaf)
        {
            return string.IsNullOrWhiteSpace(node.Keyword?.Text) ? null : node.Keyword.Text.Trim();
        }

        if (node.Kind != SearchTreeNodeKind.Group)
        {
            return null; // visual subjects are the face recognition's
        }

        var parts = (node.Items ?? Array.Empty<SearchTreeNode>()).Select(ToQueryText).Where(part => part != null).ToArray();
        if (parts.Length == 0)
        {
            return null;
        }

        return parts.Length == 1 ? parts[0] : "(" + string.Join(node.Operator == SearchLogicOperator.Or ? " OR " : " AND ", parts) + ")";
    }

    /// <summary>
    /// The files like a given one: its text's keywords (BuildKeywordQuery) are looked for in the index's content, and the
    /// file itself is left out of the answer.
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<SearchTopicResultDto>> MoreSimilarPrivate(MoreSimilarDto dto)
    {
        var info = string.IsNullOrEmpty(dto?.FilePath) ? null : new FileInfo(dto.FilePath);
        if (info == null || !info.Exists)
        {
            return BadRequest("无法从抽取文件内容");
        }

        var text = await _serviceProvider.GetRequiredService<DefaultFileContentProvider>().ReadTextAsync(new FileContentRequately(new SourceFile(info)));
        var keywordQuery = BuildKeywordQuery(_keywordExtractor, text ?? string.Empty);
        if (keywordQuery.Terms.Count == 0)
        {
            return BadRequest("无法从抽取文件内容");
        }

        var take = dto.TakeCount > 0 ? dto.TakeCount : 20;
        var response = await _serviceProvider.GetRequiredService<LexicalSearchService>().Search(
            new LexicalSearchRequest(new[] { keywordQuery.ToQueryText() }), new SearchRequestContext(take + 1, keywordQuery.Field.FieldNames));
        var domain = response.Domains.Single().Domain;
        var items = domain.Hits
            .Where(hit => hit.Path != null && !string.Equals(Path.GetFullPath(hit.Path), info.FullName, StringComparison.Ordinal))
            .Take(take)
            .Select(hit => new gh_eval_aup(ReadFile(hit.Path, hit.Id), null, IndexSourceName, hit.Score))
            .ToArray();
        var total = Math.Max(items.Length, domain.TotalHits - (domain.Hits.Count > items.Length ? 1 : 0));
        return Ok(new SearchTopicResultDto(new PaginatedResult<gh_eval_aup>(new gh_eval_aca(new gh_eval_aca(0, take), total), items))
        {
            FieldWords = new Dictionary<string, string[]> { ["Content"] = keywordQuery.Terms.Select(term => term.c).ToArray() }
        });
    }

    private static gh_eval_oo ReadFile(string path, string id)
    {
        var info = new FileInfo(path);
        return info.Exists
            ? gh_eval_awo.eval_a(info, id, null)
            : new gh_eval_awl { Id = id, Name = Path.GetFileName(path), Extension = Path.GetExtension(path), Directory = Path.GetDirectoryName(path), FileType = gh_eval_ok.File };
    }
}
