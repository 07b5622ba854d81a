using Priravio.Collections.Pagination;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.Setup;
using VeltaZa.Backend.Search.Engine2;
using VeltaZa.Backend.asset.lucene_n;
using VeltaZa.Backend.Search.Contracts.Models;

[Microsoft.AspNetCore.Mvc.ApiControllerAttribute]
[Microsoft.AspNetCore.Mvc.Route("api/Search/[action]")]
internal partial class SearchController : SystemAppService
{
    private readonly System.IServiceProvider _serviceProvider;
    
    private readonly Microsoft.Extensions.Caching.Memory.IMemoryCache _memoryCache;
    
    private readonly Microsoft.Extensions.DependencyInjection.IServiceScopeFactory _scopeFactory;
    
    internal readonly SearchEngineCore SearchEngine;
    
    internal readonly gh_eval_au1 ResultStore;
    
    private readonly MemoryCache _searchCache;
    
    private gh_eval_a5t _predictor;
    
    private readonly gh_eval_a2c _semanticSearch;
    
    private readonly gh_eval_ay1 _semanticTagging;
    
    private readonly TaskRunner _searchTasks;
    
    private readonly gh_eval_a3d _fileSearch;
    
    private readonly gh_eval_aq8 _queryBuilder;
    
    private readonly FileTextReader _imageRecognition;
    
    private readonly FileSystemEntryStore _faceRecognition;
    
    private readonly gh_eval_awm _faceSearch;
    
    private gh_eval_g8 _indexSearcher;
    
    private gh_eval_aaw _keywordExtractor;
    
    private SearchResultComposer _searchOptions;
    
    private const string AllExcludedConditionsMessage = "至少需要一个“包含”条件，当前皆为“排除”";
    
    private readonly gh_eval_app _resultMapper;
    
    private readonly OrderedSourceSearcher _groupMapper;
    
    private readonly gh_eval_ap7 _similarSearch;
    
    private readonly gh_eval_apn _conditionEvaluator;
    
    private gh_eval_avq _vectorSearch;
    
    private gh_eval_avr _vectorStore;
    
    private static int s_searchCount;
    
    private const string IndexSourceName = "Index";
    
    [System.NonSerializedAttribute()]
    private string _lastSearchId;
    
    private bool TryGetCachedResult(string searchId, out gh_eval_ab8<gh_eval_aup> result)
    {
        if (!_searchCache.eval_a.TryGetValue(searchId, out object cached))
        {
            result = null;
            return false;
        }

        result = cached as gh_eval_ab8<gh_eval_aup>;
        return true;
    }

    public SearchController(System.IServiceProvider serviceProvider) : 
            this(serviceProvider, Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<Microsoft.Extensions.DependencyInjection.IServiceScopeFactory>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_a2c>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchEngineCore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<MemoryCache>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_ay1>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<TaskRunner>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_a3d>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_aq8>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileTextReader>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_au1>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<FileSystemEntryStore>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<SearchResultComposer>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_app>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<OrderedSourceSearcher>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_ap7>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_apn>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_aaw>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_awm>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_avq>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_avr>(serviceProvider), Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_g8>(serviceProvider))
    {
    }

    internal SearchController(System.IServiceProvider serviceProvider, Microsoft.Extensions.DependencyInjection.IServiceScopeFactory scopeFactory, gh_eval_a2c semanticSearch, SearchEngineCore searchEngine, MemoryCache searchCache, gh_eval_ay1 semanticTagging, TaskRunner searchTasks, gh_eval_a3d fileSearch, gh_eval_aq8 queryBuilder, FileTextReader imageRecognition, gh_eval_au1 resultStore, FileSystemEntryStore faceRecognition, SearchResultComposer searchOptions, gh_eval_app resultMapper, OrderedSourceSearcher groupMapper, gh_eval_ap7 similarSearch, gh_eval_apn conditionEvaluator, gh_eval_aaw keywordExtractor, gh_eval_awm faceSearch, gh_eval_avq vectorSearch, gh_eval_avr vectorStore, gh_eval_g8 indexSearcher) : base(serviceProvider)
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
        _memoryCache = searchCache.eval_a;
        _predictor = Microsoft.Extensions.DependencyInjection.ServiceProviderServiceExtensions.GetRequiredService<gh_eval_a5t>(serviceProvider);
        _imageRecognition = imageRecognition;
    }

    private static string GetSemanticSourceName()
    {
        return gh_eval_ay1.eval_a();
    }

    private static string GetRealtimeSourceName()
    {
        return "Realtime";
    }

    private bool IsConditionMatched(gh_eval_arb argument)
    {
        return gh_eval_apn.eval_b(argument, true);
    }

    private static gh_eval_j9 BuildKeywordQuery(gh_eval_ae5 extractor, string text)
    {
        System.Collections.Generic.IEnumerable<string> keywords;
        gh_eval_iq terms;
        keywords = ((gh_eval_ae3)extractor).eval_gv(text, 20, (System.Collections.Generic.IEnumerable<string>)null);
        terms = new gh_eval_iq(System.Linq.Enumerable.ToArray<SegmentWord>(SegmentWord.eval_c(text, keywords)));
        return new gh_eval_j9(new gh_eval_j4(text, new string[] {
                    "Content"}, default(KeywordMatchOptions), default(SearchOccurrence), false, false, false), terms);
    }
}
