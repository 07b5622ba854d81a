/*
 * Supplies QueryBuilder instances for indexed items. Each builder is made from an analyzer created
 * for the item's indexing options and is cached by item id. Lookups by id go through the
 * repository. When no entity is found, they fall back to a shared default builder, which is
 * created lazily from the provider's default analyzer.
 */
using VeltaZa.Backend.Search;
using VeltaZa.Backend.Search.Contracts.Resolver;
using VeltaZa.Backend.Search.Query.Analysis;

namespace VeltaZa.Backend.FileSystem.Search.Resolver
{
    internal class QueryBuilderProvider
    {
        #region Members
        private AnalyzerProvider _analyzerProvider;
        private FileEntityRepository _repository;
        private QueryBuilderConfiguration _configuration;
        private QueryBuilder? _defaultQueryBuilder;

        // item id to query lookup
        private readonly ItemCache<string, QueryBuilder> _cache
            = new ItemCache<string, QueryBuilder>();
        #endregion

        public QueryBuilderProvider(AnalyzerProvider analyzerProvider, FileEntityRepository repository, QueryBuilderConfiguration configuration)
        {
            _analyzerProvider = analyzerProvider;
            _repository = repository;
            _configuration = configuration;
        }

        public QueryBuilder? GetQueryBuilder(string itemId)
        {
            var entity = _repository.FindById(itemId, false);
            if (entity != null)
                return GetQueryBuilder(entity);

            return GetDefaultQueryBuilder();
        }

        public QueryBuilder? GetQueryBuilder(IndexedItem item)
        {
            // On a cache hit this returns the builder made on the first request, so later changes
            // to the item's IndexingOptions under the same id are not picked up.
            if (_cache.TryGet(item.Id, out QueryBuilder raw))
                return raw;

            var options = item.IndexingOptions;
            var q = CreateQueryBuilder(options);
            _cache.Set(item.Id, q);
            return q;
        }

        /// <summary>
        /// Constructs a query builder according to the specified options.
        /// </summary>
        public QueryBuilder CreateQueryBuilder(IndexingOptions options)
        {
            // Every call creates a fresh analyzer and fresh builder options; only
            // GetQueryBuilder(IndexedItem) caches the result.
            var analyzer = _analyzerProvider.CreateAnalyzer(options, null);
            return new QueryBuilder(CreateBuilderOptions(), analyzer);
        }

        private QueryBuilderOptions CreateBuilderOptions()
        {
            return new QueryBuilderOptions(_configuration);
        }

        public QueryBuilder GetDefaultQueryBuilder()
        {
            QueryBuilder? builder;
            // The default builder is built on the first call, and the same instance is returned on
            // every later call.
            return ((builder = _defaultQueryBuilder) == null) ? (_defaultQueryBuilder = new QueryBuilder(CreateBuilderOptions(), _analyzerProvider.GetDefaultAnalyzer())) : builder;
        }
    }
}
