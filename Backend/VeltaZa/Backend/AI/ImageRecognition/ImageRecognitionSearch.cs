/*
 * Answers file-name queries whose keyword targets only the recognition-tag field, and returns the
 * matching files as hits keyed by file id. Match decides whether a query qualifies. SearchAsync
 * then builds a tag-only bool condition from the keyword and request, runs and resolves it through
 * the search integration, and maps the result into a query for the lexical document store. It
 * loads one page of documents inside a fresh service scope and converts each document that targets
 * a file into a hit. Both the filled and the empty results compare file ids case-insensitively.
 */
using FileId = string;
using DirectoryFilter = VeltaZa.FileSystem.Searching.DirectoryFilter;
using DirectoryFilterType = VeltaZa.FileSystem.Searching.DirectoryFilterType;
using VeltaZa.Backend.AI.ImageRecognition.Contracts;
using VeltaZa.Backend.AI.ImageRecognition.Predictor;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using Microsoft.Extensions.DependencyInjection;
using Priravio.DependencyInjection;
using Priravio.Ddd.AppService;

namespace VeltaZa.Backend.AI.ImageRecognition;

internal class ImageRecognitionSearch : IImageRecognitionSearch, ITransientDependency
{
    private const string KeywordField = "RecognitionTags";

    private readonly ISearchIntegration _searchIntegration;

    private readonly ISearchResultMapper _resultMapper;

    private readonly ILexicalDocumentStore _lexicalDocumentStore;

    private readonly IServiceScopeFactory _scopeFactory;

    public ImageRecognitionSearch(ISearchIntegration searchIntegration, ISearchResultMapper resultMapper,
        ILexicalDocumentStore lexicalDocumentStore, IServiceScopeFactory scopeFactory)
    {
        _searchIntegration = searchIntegration;
        _resultMapper = resultMapper;
        _lexicalDocumentStore = lexicalDocumentStore;
        _scopeFactory = scopeFactory;
    }

    public bool Match(QueryMatchContext match)
    {
        if (match is null || match.Kind != QueryKind.FileName)
        {
            return false;
        }

        var keyword = match.Keyword;
        // All is true for an empty FieldNames, so a keyword naming no fields also qualifies,
        // unless its search mode carries the Standard flag.
        return keyword is not null && keyword.FieldNames.All(o => o == KeywordField) &&
               !HasRecognitionTagSearchMode(keyword);
    }

    internal static bool HasRecognitionTagSearchMode(SemanticTaggingMatchSet keyword)
    {
        // This is a flag test: it is true only when every bit of Standard is set in SearchMode, so
        // extra bits alongside it still count as a match.
        return (keyword.SearchMode & Predictor.RecognitionTagSearchMode.Standard) ==
               Predictor.RecognitionTagSearchMode.Standard;
    }

    internal static SearchCondition BuildRecognitionTagSearchCondition(SemanticTaggingMatchSet match,
        ISearchRequest request)
    {
        // The keyword's own field names are replaced by the single recognition-tag field, while
        // its text, mode and occur values are kept.
        var searchTextItem = new SearchTextItem(match.Text,
            new[] { KeywordField }, match.SearchMode, match.Occur);

        var boolSearchCondition = new BoolSearchCondition
        {
            QueryTextGroup = new SearchTextGroup(new[] { searchTextItem }),
            SearchEngineSources =
                new[] { SearchEngineSource.RecognitionTag },
            ResultPrefer = (ResultPrefer)(byte)(request.Request.ResultPrefer ?? 0),
            AllowExtensions = request.Request.AllowExtensions,
            DirectoryFilters = TransformFilter(request.Request.DirectoryFilters),
            IgnoreTrashBin = request.Request.IgnoreTrashBin,
            WaitAll = true
        };

        return new SearchCondition(boolSearchCondition,
            new PaginationDescriptor(0, request.MaxLeafTakeCount, 1000));
    }

    public async Task<QuerySearchResult> SearchAsync(QueryMatchContext match, ISearchRequest request)
    {
        var keyword = match.Keyword;
        var condition = BuildRecognitionTagSearchCondition(keyword, request);
        var result = await _searchIntegration.SearchAsync(condition, null);
        var resolved = await _searchIntegration.ResolveAsync(result);
        var query = _resultMapper.Map(resolved);

        // The scope lives until the method returns, so the session taken from it stays valid while
        // the page is awaited.
        using var scope = _scopeFactory.CreateScope();
        var page = await _lexicalDocumentStore.GetPageAsync(ServiceScopeExtensions.GetSession(scope), query);
        var lexicalDocuments = page?.Items;

        // A null page, null items or an empty list all yield the same empty, case-insensitive
        // result.
        if (lexicalDocuments is null || lexicalDocuments.Count <= 0)
        {
            return MakeEmptySearchResult();
        }

        // Documents whose target is not a file are dropped before keying. File ids must be unique
        // ignoring case, because ToDictionary rejects a repeated key.
        var lexicalDocumentsDict = lexicalDocuments.Select(o => ConvertResult(o, keyword))
            .Where(o => o is not null).ToDictionary(o => o!.FileId, o => o!, StringComparer.OrdinalIgnoreCase);

        return new QuerySearchResult { Hits = lexicalDocumentsDict };
    }

    private static DirectoryFilter[]? TransformFilter(PathFilter[]? filters)
    {
        // A null or empty filter array becomes null rather than an empty array. Deny maps to
        // Exclude, and every other behavior maps to Include.
        return filters is { Length: > 0 }
            ? filters.Select(o => new DirectoryFilter
            {
                Directory = o.Directory,
                FilterType = o.Behavior == PathFilterBehavior.Deny
                    ? DirectoryFilterType.Exclude
                    : DirectoryFilterType.Include,
                SourceId = o.SourceId
            }).ToArray()
            : null;
    }

    private static QuerySearchResult MakeEmptySearchResult()
    {
        return new QuerySearchResult
        {
            Hits = new Dictionary<FileId, QuerySearchHit>(
                StringComparer.OrdinalIgnoreCase)
        };
    }

    internal static QuerySearchHit? ConvertResult(LexicalDocument lexicalDocument, SemanticTaggingMatchSet keyword)
    {
        if (lexicalDocument.Target is not FileEntry file)
        {
            return null;
        }

        // Stored metadata evidences are preferred. Only when they are absent does the hit get one
        // evidence built from the keyword text.
        var evidences = lexicalDocument.GetMetadata()?.Evidences ?? BuildEvidences(keyword.Text);

        return new QuerySearchHit
        {
            FileId = file.Id,
            Score = lexicalDocument.Score,
            From = lexicalDocument.From,
            LexicalDocumentId = lexicalDocument.GetLexicalDocumentId(),
            Evidences = evidences
        };
    }

    private static Evidence[] BuildEvidences(string? tag)
    {
        return new Evidence[]
        {
            new()
            {
                Kind = EvidenceKind.RecognitionTag,
                RecognitionTags = new[]
                {
                    new RecognitionInfo { Tag = tag, Ratio = 0.0f }
                }
            }
        };
    }
}
