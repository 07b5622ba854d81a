/*
 * Wraps a base QueryDefinition for file search. It keeps the search context and the index state
 * taken from that context at construction, plus an optional key/value dictionary for per-query
 * data. The constructor uses the context's default bindings when none are given. The value methods
 * create the dictionary on first use. Clone builds a new definition over the same sources,
 * filters, bindings, hints and dictionary instance.
 */
using Lucene.Net.Index;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;

using VeltaZa.Backend.Search;
using VeltaZa.Backend.Search.Contracts.Resolver;

namespace VeltaZa.Backend.FileSystem.Search.Resolver
{
    [DebuggerDisplay("QueryText = {RawQuery.GetQueryText()}")]
    internal class FileQueryDefinition : QueryDefinition, System.IDisposable
    {
        private readonly FileSearchContext _searchContext;
        /// <summary>
        /// Starts as the context's index state, but SetIndexState can later replace it for this
        /// definition only, leaving the context unchanged.
        /// </summary>
        private IndexState _indexState;
        private Dictionary<object, object> _values;

        #region Properties
        public FileSearchContext GetSearchContext() => _searchContext;
        public IndexState GetIndexState() => _indexState;
        public void SetIndexState(IndexState value) => _indexState = value;

        /// <summary>
        /// Gets the underlying <see cref="IndexReader"/>.
        /// </summary>
        public SearchIndexReader GetIndexReader() => _searchContext.GetIndexReader();

        /// <summary>
        /// Gets the underlying <see cref="IndexSearcher"/>.
        /// </summary>
        public SearchIndexSearcher GetIndexSearcher() => _searchContext.GetIndexSearcher();

        public Dictionary<object, object> GetValues()
        => _values;

        private void SetValues(Dictionary<object, object> value)
        => _values = value;
        #endregion

        public FileQueryDefinition(FileSearchContext searchContext, QuerySource[] sources, QueryFilter[] filters, QueryBindings bindings = null, QueryHints hints = null, Dictionary<object, object> values = null)
            : base(searchContext, sources, new QueryFilterSet(filters), bindings ?? searchContext.GetSearchSettings().GetDefaultBindings(), hints)
        {
            _searchContext = searchContext;
            SetIndexState(searchContext.GetIndexState());
            SetValues(values);
        }

        public void SetValue(object key, object value)
        {
            // lazy construct the bindings store
            if (GetValues() == null)
                SetValues([]);

            // Dictionary.Add throws ArgumentException if the key is already present, so each key
            // can be set only once. A clone holds the same dictionary, so it sees and shares these
            // entries.
            GetValues().Add(key, value);
        }

        public object? GetValue(object key)
        {
            if (GetValues() == null)
                SetValues([]);

            // The indexer throws KeyNotFoundException for an absent key; use TryGetValue when the
            // key may be missing.
            return GetValues()[key];
        }

        public bool TryGetValue<T>(object key, [NotNullWhen(true)] out T value)
        {
            if (GetValues() == null)
                SetValues([]);

            object? stored;
            if (GetValues().TryGetValue(key, out stored))
            {
                // If the stored value is of an incompatible type, this cast throws
                // InvalidCastException instead of returning false.
                value = (T)stored;
                return true;
            }
            else
            {
                value = default(T);
                return false;
            }
        }

        public FileQueryDefinition Clone() => new FileQueryDefinition(_searchContext, base.GetSources(), QueryFilterSet.ToArray(base.GetFilters()), base.GetBindings(), base.GetHints(), GetValues());
        public void Dispose() { }
    }
}
