/*
 * Implements an API controller routed as api/Search/[action] that holds the search services it
 * draws on, plus small helpers for cached results, source names and keyword queries. The public
 * constructor resolves each dependency from the service provider and chains to the internal
 * constructor, which stores them in fields. _memoryCache and _searchCache point at the same cache,
 * so entries written through one are visible through the other. TryGetCachedResult reads that
 * cache by search id, and BuildKeywordQuery turns free text into a keyword query over the Content
 * field.
 */
using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.Search.Contracts.Models;
using DordeTo;
using VeltaZa;

[Microsoft.AspNetCore.Mvc.ApiControllerAttribute]
[Microsoft.AspNetCore.Mvc.Route("api/Search/[action]")]
internal partial class SearchController : SystemAppService
{
    private readonly System.IServiceProvider _serviceProvider;
    
    /// <summary>
    /// Set to the Cache property of the injected MemoryCache, so it is the same store that
    /// _searchCache.Cache reads.
    /// </summary>
    private readonly Microsoft.Extensions.Caching.Memory.IMemoryCache _memoryCache;
    
    private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory _scopeFactory;
    
    /// <summary>
    /// Internal rather than private, so other code in the assembly can reach the engine and the
    /// resolver through the controller.
    /// </summary>
    internal readonly SearchEngineCore SearchEngine;
    
    internal readonly SearchQueryResolver ResultStore;
    
    /// <summary>
    /// Wrapper whose Cache property backs both TryGetCachedResult and _memoryCache.
    /// </summary>
    private readonly MemoryCache _searchCache;
    
    private FileIndexEntryStore _predictor;
    
    private readonly VolumeProvider _semanticSearch;
    
    private readonly SemanticTagging _semanticTagging;
    
    private readonly TaskRunner _searchTasks;
    
    private readonly FileSystemFilterStore _fileSearch;
    
    private readonly VolumeQueryService _queryBuilder;
    
    private readonly FileTextReader _imageRecognition;
    
    private readonly FileSystemEntryStore _faceRecognition;
    
    private readonly FileEntityStore _faceSearch;
    
    private IDemoModeService _indexSearcher;
    
    private SearchKeywordExtractor _keywordExtractor;
    
    private SearchResultComposer _searchOptions;
    
    /// <summary>
    /// User-facing message, in Chinese, saying that at least one include condition is required
    /// because every condition is currently an exclude.
    /// </summary>
    private const string AllExcludedConditionsMessage = "至少需要一个“包含”条件，当前皆为“排除”";
    
    private readonly SearchResultMapper _resultMapper;
    
    private readonly OrderedSourceSearcher _groupMapper;
    
    private readonly BoxService _similarSearch;
    
    private readonly SemanticFileSearcher _conditionEvaluator;
    
    private VectorSearchService _vectorSearch;
    
    private SearchVectorStore _vectorStore;
    
    /// <summary>
    /// Static, so one value is shared by every controller instance rather than kept per request.
    /// </summary>
    private static int s_searchCount;
    
    /// <summary>
    /// Source name for the index, alongside the semantic name from SemanticTagging and the Realtime
    /// name from GetRealtimeSourceName.
    /// </summary>
    private const string IndexSourceName = "Index";
    
    /// <summary>
    /// NonSerialized marks the field to be skipped by serializers that honour that attribute.
    /// </summary>
    [System.NonSerializedAttribute()]
    private string _lastSearchId;
    
    /// <summary>
    /// Looks the id up in the shared cache. A miss returns false with a null result. A hit returns
    /// true even when the stored object is not an IPagedResult&lt;FileSearchResultEntry&gt;; the
    /// as-cast then leaves result null, so callers must check result as well as the return value.
    /// </summary>
    private bool TryGetCachedResult(string searchId, out IPagedResult<FileSearchResultEntry> result)
    {
        if (!_searchCache.Cache.TryGetValue(searchId, out object cached))
        {
            result = null;
            return false;
        }

        result = cached as IPagedResult<FileSearchResultEntry>;
        return true;
    }

    /// <summary>
    /// Resolves each dependency with GetRequiredService, which throws if a service is not
    /// registered, and passes them in the internal constructor's parameter order. Every argument
    /// type matches exactly one parameter, so a misordering fails to compile.
    /// </summary>
    public SearchController(System.IServiceProvider serviceProvider) : 
            this(serviceProvider, Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<Microsoft.Extensions.DependencyInjection.IServiceScopeFactory>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<VolumeProvider>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchEngineCore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<MemoryCache>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SemanticTagging>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<TaskRunner>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileSystemFilterStore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<VolumeQueryService>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileTextReader>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchQueryResolver>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileSystemEntryStore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchResultComposer>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchResultMapper>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<OrderedSourceSearcher>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<BoxService>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SemanticFileSearcher>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchKeywordExtractor>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileEntityStore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<VectorSearchService>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchVectorStore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<IDemoModeService>(serviceProvider))
    {
    }

    internal SearchController(System.IServiceProvider serviceProvider, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory scopeFactory, VolumeProvider semanticSearch, SearchEngineCore searchEngine, MemoryCache searchCache, SemanticTagging semanticTagging, TaskRunner searchTasks, FileSystemFilterStore fileSearch, VolumeQueryService queryBuilder, FileTextReader imageRecognition, SearchQueryResolver resultStore, FileSystemEntryStore faceRecognition, SearchResultComposer searchOptions, SearchResultMapper resultMapper, OrderedSourceSearcher groupMapper, BoxService similarSearch, SemanticFileSearcher conditionEvaluator, SearchKeywordExtractor keywordExtractor, FileEntityStore faceSearch, VectorSearchService vectorSearch, SearchVectorStore vectorStore, IDemoModeService indexSearcher) : base(serviceProvider)
    {
        _serviceProvider = serviceProvider;
        _scopeFactory = scopeFactory;
        _semanticSearch = semanticSearch;
        _semanticTagging = semanticTagging;
        _searchTasks = searchTasks;
        _fileSearch = fileSearch;
        _queryBuilder = queryBuilder;
        ResultStore = resultStore;
        _faceRecognition = faceRecognition;
        _searchOptions = searchOptions;
        _resultMapper = resultMapper;
        _groupMapper = groupMapper;
        _similarSearch = similarSearch;
        _conditionEvaluator = conditionEvaluator;
        _keywordExtractor = keywordExtractor;
        _indexSearcher = indexSearcher;
        _faceSearch = faceSearch;
        _vectorSearch = vectorSearch;
        _vectorStore = vectorStore;
        SearchEngine = searchEngine;
        _searchCache = searchCache;
        // Takes the inner cache from the same MemoryCache wrapper, so _memoryCache and
        // _searchCache share entries.
        _memoryCache = searchCache.Cache;
        // Resolved here rather than passed in, so the service provider must be able to supply
        // FileIndexEntryStore even when the internal constructor is called directly with every
        // other service.
        _predictor = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileIndexEntryStore>(serviceProvider);
        _imageRecognition = imageRecognition;
    }

    /// <summary>
    /// Delegates to SemanticTagging's static source name so that this controller and the tagging
    /// service use the same value.
    /// </summary>
    private static string GetSemanticSourceName()
    {
        return SemanticTagging.GetSourceName();
    }

    private static string GetRealtimeSourceName()
    {
        return "Realtime";
    }

    private bool IsConditionMatched(FileSearchContext argument)
    {
        // Forwards to the static SemanticFileSearcher check with true as its flag. The injected
        // _conditionEvaluator instance is not used here.
        return SemanticFileSearcher.IsConditionMatched(argument, true);
    }

    /// <summary>
    /// Builds a keyword query from the text. The extractor is called with the text, 20 and null,
    /// and SegmentWord.FindWords locates the returned keywords in the text. The matches are
    /// materialised into a NamedItemList of terms. The text is also wrapped in a SearchFieldExpr
    /// that targets only the Content field, with default match options and occurrence and all three
    /// flags false. Both parts are combined into the returned query.
    /// </summary>
    private static KeywordFieldQuery BuildKeywordQuery(FrequencyKeywordExtractor extractor, string text)
    {
        System.Collections.Generic.IEnumerable<string> keywords;
        NamedItemList terms;
        keywords = extractor.ExtractKeywords(text, 20, null);
        terms = new NamedItemList(System.Linq.Enumerable.ToArray<SegmentWord>(SegmentWord.FindWords(text, keywords)));
        return new KeywordFieldQuery(new SearchFieldExpr(text, new string[] {
                    "Content"}, default(KeywordMatchOptions), default(SearchOccurrence), false, false, false), terms);
    }
}
