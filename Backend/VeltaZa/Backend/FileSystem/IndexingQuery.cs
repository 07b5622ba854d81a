/*
 * Carries the parameters of one index search: an analyzed query, an optional boolean query and the
 * pagination. A searcher reads them through the properties.
 */
using Lucene.Net.Analysis;
using Lucene.Net.Search;
using Priravio.Collections.Pagination;
using System;

namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// 索引查询参数.
    /// </summary>
    internal class IndexingQuery
    {
        private AnalyzedQuery analyedQuery;

        private BooleanIndexingQuery booleanQuery;

        private IPagination pagination;

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexingQuery"/> class.
        /// </summary>
        public IndexingQuery(AnalyzedQuery analyedQuery, BooleanIndexingQuery booleanQuery, IPagination pagination)
        {
            // This overload rejects a null analyzed query or pagination but accepts a null boolean
            // query.
            this.AnalyedQuery = analyedQuery ?? throw new ArgumentNullException(nameof(analyedQuery));
            this.BooleanQuery = booleanQuery;
            this.Pagination = pagination ?? throw new ArgumentNullException(nameof(pagination));
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexingQuery"/> class.
        /// </summary>
        public IndexingQuery(AnalyzedQuery analyedQuery, IPagination pagination)
        {
            // This overload checks nothing, so either value may be null, and BooleanQuery stays
            // null until it is assigned.
            this.AnalyedQuery = analyedQuery;
            this.Pagination = pagination;
        }

        /// <summary>
        /// 分词查询扩展.
        /// </summary>
        public AnalyzedQuery AnalyedQuery
        {
            // Setters have no null checks, so after construction any property can be replaced with
            // null, and the constructor guard no longer holds.
            get => this.analyedQuery;
            set => this.analyedQuery = value;
        }

        /// <summary>
        /// 布尔查询扩展.
        /// </summary>
        public BooleanIndexingQuery BooleanQuery
        {
            get => this.booleanQuery;
            set => this.booleanQuery = value;
        }

        /// <summary>
        /// Decides which slice of the matches is returned.
        /// </summary>
        public IPagination Pagination
        {
            get => this.pagination;
            set => this.pagination = value;
        }
    }
}
