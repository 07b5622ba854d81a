/*
 * Turns a FileQueryDefinition into a ResolvedQuery by delegating to QueryResolveHelper with this
 * resolver's search configuration, analyzer definition and query logger. It then passes the
 * definition and result to an optional debugger. The debugger comes from the service provider, and
 * GetService returns null when no IQueryResolverDebugger is registered, in which case notification
 * is skipped.
 */
using Lucene.Net.Analysis;
using Microsoft.Extensions.DependencyInjection;
using System;
using VeltaZa.Backend.FileSystem.Search;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Search.Contracts.Resolver;
using VeltaZa.Backend.TdNetLibrary;

namespace VeltaZa.Backend.FileSystem.Search.Resolver
{
    internal class FileQueryResolver
        : IFileQueryResolver
    {
        #region Fields
        private IQueryResolverDebugger? _debugger;
        private readonly AnalyzerDefinition _analyzerDefinition;
        private readonly SearchConfiguration _searchConfiguration;
        private readonly QueryLogger _queryLogger;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the analyzer definition.
        /// </summary>
        public AnalyzerDefinition GetAnalyzerDefinition() => _analyzerDefinition;

        public SearchConfiguration GetSearchConfiguration() => _searchConfiguration;

        /// <summary>
        /// Gets the query logger.
        /// </summary>
        public QueryLogger GetQueryLogger() => _queryLogger;
        #endregion

        public FileQueryResolver(AnalyzerDefinition analyzerDefinition, SearchConfiguration searchConfiguration, IServiceProvider serviceProvider, QueryLogger queryLogger)
        {
            _analyzerDefinition = analyzerDefinition;
            _searchConfiguration = searchConfiguration;
            _debugger = serviceProvider.GetService<IQueryResolverDebugger>();
            _queryLogger = queryLogger;
        }

        /// <summary>
        /// Each call builds a new Analyzer from the definition with default indexing options and no
        /// second argument; the caller owns it and must dispose it.
        /// </summary>
        public Analyzer CreateAnalyzer()
        => GetAnalyzerDefinition().CreateAnalyzer(IndexingOptions.Default, null);

        public ResolvedQuery? Resolve(FileQueryDefinition queryDef)
        {
            // A null definition fails here, before any analyzer is created or any resolving work
            // starts.
            if (queryDef == null)
                throw new ArgumentNullException(nameof(queryDef));

            using var analyzer = CreateAnalyzer();

            // The helper may return null; that null is still passed to the debugger and returned
            // unchanged.
            var result = QueryResolveHelper.Resolve(queryDef, GetSearchConfiguration(), GetAnalyzerDefinition(), GetQueryLogger());

            // notify the debugger
            _debugger?.OnResolved(queryDef, result);

            return result;
        }
    }
}
