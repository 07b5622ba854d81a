using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.AI.ImageRecognition;
using VeltaZa.Backend.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.AI.Semantic.Search;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Models;
using VeltaZa;
using VeltaZa.Backend.FileSystem.Search.Argument;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa.FileSystem.Searching;
using VeltaZa.eval;

/// <summary>
/// The searches of api/Search/[action] that the partials and the self-test suites call and no partial declares: SearchV2
/// (a file query), SearchTree (a query tree of keywords), and the similar-files search MoreSimilarPrivate.
/// </summary>
internal partial class SearchController
{
    private const int SimilarKeywordCount = 20;

    [HttpPost]
    public async Task<ActionResult<IPagedResult<FileSearchResultEntry>>> SearchV2(PagedQuery query)
    {
        if (!IsConditionMatched(new FileSearchContext(query)))
        {
            return BadRequest(AllExcludedConditionsMessage);
        }

        return Ok(await SearchV2Async(query));
    }

    /// <summary>
    /// Runs a file query over the program's search (the searcher SearchV2Service, with its subscription and trial checks).
    /// </summary>
    internal async Task<IPagedResult<FileSearchResultEntry>> SearchV2Async(PagedQuery query)
    {
        _lastSearchId = Guid.NewGuid().ToString("N");
        var result = await new SearchV2Service(_serviceProvider).SearchV2Async(query);
        _searchCache.Cache.Set(_lastSearchId, result, _searchCache.SlidingWindowPolicy);
        return result;
    }

    /// <summary>
    /// A query tree, run by Engine2's OrderedSourceSearcher (OrderedSourceSearcher) with its checks (SearchTreeQueries) over its
    /// index source (IndexSearchSource): the tree's keywords joined by their groups' operators become one text in the query
    /// language for the searcher, a tree with visual subjects is answered by SearchVisualSubjectsAsync.
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<IPagedResult<SearchTreeResultItem>>> SearchTree(SearchTreeQueryInput input)
    {
        if (input?.Query == null)
        {
            return BadRequest(AllExcludedConditionsMessage);
        }

        var searcher = new SearchV2Service(_serviceProvider);
        var context = new SearchContext
        {
            Request = input,
            SearchQuery = (query, pagination) => SearchTreeQueryAsync(input, query, pagination, searcher),
            ResolveResults = hits => Task.FromResult(hits)
        };
        var page = await _groupMapper.SearchAsync(context);
        if (page == null)
        {
            return BadRequest(AllExcludedConditionsMessage);
        }

        var items = page.Items.Select(item => new SearchTreeResultItem { Id = item.Id, Name = item.Name, FullPath = item.Path, Score = item.Score }).ToArray();
        return Ok(new PaginatedResult<SearchTreeResultItem>(new Pagination(page.Pagination, page.Pagination.Total), items));
    }

    /// <summary>
    /// The index source's search of a query tree (SearchContext.SearchQuery): null when the tree asks nothing.
    /// </summary>
    private async Task<SearchQueryResult> SearchTreeQueryAsync(SearchTreeQueryInput input, SearchTreeNode node, SearchPageRequest pagination, SearchV2Service searcher)
    {
        pagination ??= new SearchPageRequest();
        if (HasVisualSubject(node) || SearchTreeQueries.TryGetRecognitionTagKeywords(node, out _, out var tags) && tags.All(tag => MatchRecognitionTag(tag) != null))
        {
            return await SearchVisualSubjectsAsync(input, node, pagination, searcher);
        }

        var text = ToQueryText(node);
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }

        var query = PagedQuery.Create(SearchTimeRange.Empty, text, default, new Pagination(pagination.SkipCount, pagination.TakeCount));
        query.AllowExtensions = input.AllowExtensions;
        query.SearchEngineSources = input.SearchEngineSources?
            .Select(name => Enum.TryParse<SearchEngineSource>(name, true, out var source) ? source : (SearchEngineSource?)null)
            .Where(source => source.HasValue).Select(source => source.Value).ToArray();
        var page = await SearchV2Async(query);
        return new SearchQueryResult { Hits = page.Items.ToArray(), Pagination = pagination, TotalCount = page.Pagination.Total };
    }

    private static bool HasVisualSubject(SearchTreeNode node)
    {
        return node.Kind == SearchTreeNodeKind.VisualSubjectLeaf || node.Items?.Any(HasVisualSubject) == true;
    }

    /// <summary>
    /// A tree with visual subjects: each leaf is the set of files it finds (a face: the files it was observed in,
    /// tz_AI_FaceObservation; a keyword: the files the searcher answers for it), joined by the groups' operators; the
    /// files are answered by path, with the id file-visual-subjects takes (the tz_FileSystem row).
    /// </summary>
    private async Task<SearchQueryResult> SearchVisualSubjectsAsync(SearchTreeQueryInput input, SearchTreeNode node, SearchPageRequest pagination, SearchV2Service searcher)
    {
        await searcher.CheckContentSearchAsync();
        var files = await FindFilesAsync(node, searcher) ?? new Dictionary<string, string>();
        var found = files
            .Where(file => input.AllowExtensions == null || input.AllowExtensions.Length == 0
                || new VeltaZa.Backend.FileSystem.Searching.AllowedExtensionSet(input.AllowExtensions).IsMatch(Path.GetExtension(file.Key)))
            .OrderBy(file => file.Key, StringComparer.Ordinal)
            .ToArray();
        var hits = found.Skip(pagination.SkipCount).Take(pagination.TakeCount > 0 ? pagination.TakeCount : 20)
            .Select(file => new FileSearchResultEntry(ReadFile(file.Key, file.Value), null, IndexSourceName, 1f))
            .ToArray();
        return new SearchQueryResult { Hits = hits, Pagination = pagination, TotalCount = found.Length };
    }

    /// <summary>
    /// The files (path to id) a node finds; null when the node asks nothing.
    /// </summary>
    private async Task<Dictionary<string, string>> FindFilesAsync(SearchTreeNode node, SearchV2Service searcher)
    {
        switch (node.Kind)
        {
            case SearchTreeNodeKind.VisualSubjectLeaf:
                return node.VisualSubject?.Id == null ? null : await FindVisualSubjectFilesAsync(node.VisualSubject);
            case SearchTreeNodeKind.KeywordLeaf:
                if (string.IsNullOrWhiteSpace(node.Keyword?.Text))
                {
                    return null;
                }

                if (SearchTreeQueries.TryGetRecognitionTagKeywords(node, out _, out _) && MatchRecognitionTag(node.Keyword) is { } tag)
                {
                    var tagged = await _serviceProvider.GetRequiredService<IImageRecognitionSearch>().SearchAsync(tag, new SearchTreeTagRequest(new SearchRequestOptions(), 1000));
                    return FindIndexedFiles(tagged.Hits.Keys);
                }

                var page = await searcher.SearchV2Async(PagedQuery.Create(SearchTimeRange.Empty, node.Keyword.Text.Trim(), node.Keyword.SearchMode, new Pagination(0, 1000)));
                return page.Items.GroupBy(item => item.Path).ToDictionary(group => group.Key, group => group.First().Id);
        }

        Dictionary<string, string> files = null;
        foreach (var item in node.Items ?? Array.Empty<SearchTreeNode>())
        {
            var found = await FindFilesAsync(item, searcher);
            if (found == null)
            {
                continue;
            }

            if (files == null)
            {
                files = found;
            }
            else if (node.Operator == SearchLogicOperator.Or)
            {
                foreach (var file in found)
                {
                    files.TryAdd(file.Key, file.Value);
                }
            }
            else
            {
                files = files.Where(file => found.ContainsKey(file.Key)).ToDictionary(file => file.Key, file => file.Value);
            }
        }

        return files;
    }

    private async Task<Dictionary<string, string>> FindVisualSubjectFilesAsync(SearchTreeVisualSubject subject)
    {
        if (subject.Kind != VisualSubjectKind.Face)
        {
            return new Dictionary<string, string>();
        }

        using var session = _serviceProvider.GetRequiredService<NHibernate.ISessionFactory>().OpenStatelessSession();
        var rows = await session.CreateSQLQuery("""
                select f."Path", f."Id" from "tz_FileSystem" f
                where f."Id" in (select o."FileId" from "tz_AI_FaceObservation" o where o."FaceId" = :faceId)
                """)
            .SetParameter("faceId", subject.Id)
            .ListAsync<object[]>();
        return rows.GroupBy(row => (string)row[0]).ToDictionary(group => group.Key, group => (string)group.First()[1]);
    }

    /// <summary>
    /// A keyword on the recognition tags as the query part the search by image tag answers (its Match), else null.
    /// </summary>
    private QueryMatchContext MatchRecognitionTag(SearchTreeKeyword keyword)
    {
        var match = new QueryMatchContext { Kind = QueryKind.FileName, Keyword = new SemanticTaggingMatchSet { Text = keyword.Text?.Trim(), FieldNames = keyword.FieldNames, SearchMode = (RecognitionTagSearchMode)(int)keyword.SearchMode, Occur = keyword.Occur } };
        return _serviceProvider.GetRequiredService<IImageRecognitionSearch>().Match(match) ? match : null;
    }

    /// <summary>
    /// The files (path to id) of the given ids of the index's documents (a document's Id and Path as the index holds them).
    /// </summary>
    private Dictionary<string, string> FindIndexedFiles(IEnumerable<string> ids)
    {
        using var reader = _serviceProvider.GetRequiredService<IndexWriterHost>().OpenNewReader();
        var searcher = new Lucene.Net.Search.IndexSearcher(reader);
        return ids.Select(id => searcher.Search(new Lucene.Net.Search.TermQuery(new Lucene.Net.Index.Term("Id", id)), 1).ScoreDocs.FirstOrDefault() is { } hit ? (Path: searcher.Doc(hit.Doc).Get("Path"), Id: id) : default)
            .Where(file => file.Path != null).GroupBy(file => file.Path).ToDictionary(group => group.Key, group => group.First().Id);
    }

    private static string ToQueryText(SearchTreeNode node)
    {
        if (node.Kind == SearchTreeNodeKind.KeywordLeaf)
        {
            return string.IsNullOrWhiteSpace(node.Keyword?.Text) ? null : node.Keyword.Text.Trim();
        }

        if (node.Kind != SearchTreeNodeKind.Group)
        {
            return null; // visual subjects: SearchVisualSubjectsAsync
        }

        var parts = (node.Items ?? Array.Empty<SearchTreeNode>()).Select(ToQueryText).Where(part => part != null).ToArray();
        if (parts.Length == 0)
        {
            return null;
        }

        return parts.Length == 1 ? parts[0] : "(" + string.Join(node.Operator == SearchLogicOperator.Or ? " OR " : " AND ", parts) + ")";
    }

    /// <summary>
    /// The files like a given one: while its text spans are embedded (the semantic model is there), the other files nearest
    /// to them by meaning (the span query manager's QuerySimilarAsync); else its text's keywords (BuildKeywordQuery) are
    /// looked for in the index's content by the similar search (BoxService BoxService). The file itself is left out.
    /// </summary>
    [HttpPost]
    public async Task<ActionResult<SearchTopicResultDto>> MoreSimilarPrivate(MoreSimilarDto dto)
    {
        var info = string.IsNullOrEmpty(dto?.FilePath) ? null : new FileInfo(dto.FilePath);
        if (info == null || !info.Exists)
        {
            return BadRequest("无法从抽取文件内容");
        }

        var take = dto.TakeCount > 0 ? dto.TakeCount : 20;
        var similar = await _serviceProvider.GetRequiredService<ISemanticQueryManager>().QuerySimilarAsync(info.FullName, take);
        if (similar.Count > 0)
        {
            var nearest = similar.Select(span => new FileSearchResultEntry(ReadFile(span.Element.Path, span.Element.KnowledgeId), null, SemanticTagging.GetSourceName(), (float)span.Score)).ToArray();
            return Ok(new SearchTopicResultDto(new PaginatedResult<FileSearchResultEntry>(new Pagination(new Pagination(0, take), nearest.Length), nearest))
            {
                FieldWords = new Dictionary<string, string[]>()
            });
        }

        var text = await _serviceProvider.GetRequiredService<DefaultFileContentProvider>().ReadTextAsync(new FileContentRequately(new SourceFile(info)));
        var keywordQuery = BuildKeywordQuery(_keywordExtractor, text ?? string.Empty);
        if (keywordQuery.Terms.Count == 0)
        {
            return BadRequest("无法从抽取文件内容");
        }

        var page = await _similarSearch.FindAsync(PagedQuery.Create(SearchTimeRange.Empty, keywordQuery.ToQueryText(), default, new Pagination(0, take + 1)));
        var items = page.Items
            .Where(item => item.Path != null && !string.Equals(Path.GetFullPath(item.Path), info.FullName, StringComparison.Ordinal))
            .Take(take)
            .ToArray();
        var total = Math.Max(items.Length, page.Pagination.Total - (page.Items.Count > items.Length ? 1 : 0));
        return Ok(new SearchTopicResultDto(new PaginatedResult<FileSearchResultEntry>(new Pagination(new Pagination(0, take), total), items))
        {
            FieldWords = new Dictionary<string, string[]> { ["Content"] = keywordQuery.Terms.Select(term => term.Word).ToArray() }
        });
    }

    private static IFileObject ReadFile(string path, string id)
    {
        var info = new FileInfo(path);
        return info.Exists
            ? FileItemExtensions.FromFileSystemInfo(info, id, null)
            : new FileItem { Id = id, Name = Path.GetFileName(path), Extension = Path.GetExtension(path), Directory = Path.GetDirectoryName(path), FileType = FileEntryType.File };
    }
}
