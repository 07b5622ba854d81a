/*
 * Wraps a Lucene index of file documents with lookup, search and delete operations, using the
 * writer and searcher supplied by LuceneIndexBase. Removal by source or source id first counts
 * matches on a short-lived reader and clears cached query results, then queues a delete operation
 * on the writer. Duplicate-id cleanup runs under a lock on the instance and repeatedly opens a
 * near-real-time reader from the writer. Searches take parsed text, a prebuilt query or a lexical
 * document id, and turn hits into view items carrying flags and recognition tags read from term
 * vectors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.QueryParsers.Classic;
using Lucene.Net.Search;
using Lucene.Net.Util;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;
using VeltaZa.Backend.Indexing;
using VeltaZa.Backend.Search;
using Query = Lucene.Net.Search.Query;
using Term = Lucene.Net.Index.Term;

namespace VeltaZa.Backend.FileSystem.Indexing.Lucene
{
    [DependsOnServices(new[] { typeof(IIndexKeyTerms) })]
    internal partial class LuceneDocumentIndex : LuceneIndexBase
    {
        public const string LexicalDocumentIndex = "Index";
        
        [NonSerialized]
        private string _lexicalDocumentIndexName;

        public LuceneDocumentIndex(IndexDirectoryProvider directoryProvider, IIndexKeyTerms keyTerms,
            IIndexCacheService cacheService, ISettingsProvider<IndexSettings> settings,
            ILogger<LuceneDocumentIndex> logger)
            : base(directoryProvider, cacheService, keyTerms, settings, logger)
        {
        }

        // Passes the field and limit straight to FindTopTerms; the limit defaults to 1000 terms.
        public IList<IndexTerm> GetTerms(string field,
            int limit = 1000)
        {
            return base.FindTopTerms(field, limit);
        }
    }
    
    internal partial class LuceneDocumentIndex
    {
        /// <summary>
        /// Locks on the instance itself, so concurrent cleanup calls on the same index run one
        /// after another.
        /// </summary>
        public (int deleted, int failed) RemoveDuplicateIds()
        {
            lock (this)
                return _RemoveDuplicateIds();
        }

        private (int deleted, int failed) _RemoveDuplicateIds()
        {
            const string idIndex = "Id";
            var deleted = 0;
            var failed = 0;

            // Runs at most ten passes. Each pass opens a new reader so that deletes flushed in the
            // previous pass are visible, and the loop stops early once a pass deletes nothing.
            for (var pass = 0; pass < 10; pass++)
            {
                var passDeleted = 0;
                var passFailed = 0;
                var writer = GetWriter().GetIndexWriter();
                // The second argument asks for pending deletes to be applied, so documents removed
                // in earlier passes do not show up again as duplicates.
                DirectoryReader reader = DirectoryReader.Open(writer, true);
                try
                {
                    var terms = base.FindTopTerms(idIndex, 5000);
                    // Returns the totals gathered by earlier passes, so an index without Id terms
                    // reports (0, 0).
                    if (terms == null || terms.Count == 0)
                        return (deleted, failed);

                    for (var index = 0; index < terms.Count; index++)
                    {
                        var term = terms[index];
                        // The scan stops at the first term with a document frequency of one or
                        // less, so only the terms before it are checked in this pass.
                        if (term.GetStats().DocFreq <= 1)
                            break;

                        var results = LuceneTermSearch.Search(new Term(idIndex, term.GetText()), 1000, reader);
                        if (results == null || results.TotalHits <= 1)
                            continue;

                        var scoreDocs = results.ScoreDocs;
                        // Deletes every hit except the last one, keeping one document per id; with
                        // three hits, entries 0 and 1 are deleted and entry 2 stays.
                        for (var i = 0; i < scoreDocs.Length - 1; i++)
                        {
                            // TryDeleteDocument returns false when the document cannot be deleted
                            // through this reader, and such cases are counted as failed.
                            if (writer.TryDeleteDocument(reader, scoreDocs[i].Doc))
                                passDeleted++;
                            else
                                passFailed++;
                        }
                    }
                }
                finally
                {
                    reader?.Dispose();
                }

                deleted += passDeleted;
                failed += passFailed;

                if (passDeleted <= 0)
                    break;

                // Flushing with deletes applied makes this pass's removals visible to the next
                // pass's reader.
                writer.Flush(true, true);
            }

            return (deleted, failed);
        }

        /// <summary>
        /// Returns the total hit count for the query, 0 when nothing matches, or -1 after logging
        /// any exception. Callers treat only positive results as a reason to delete.
        /// </summary>
        private  int SearchWhenDelete(Query query)
        {
            int total = default;
            try
            {
                // The reader is released when the method leaves, whether the search succeeds or
                // throws.
                using var directoryReader = AcquireReader();
                var searcher = new IndexSearcher(directoryReader.Resource.GetReader());
                var topDocs = searcher.Search(query, 100);
                if (topDocs.TotalHits > 0)
                {
                    if (topDocs.ScoreDocs.Length > 0)
                    {
                        searcher.Doc(topDocs.ScoreDocs[0].Doc);
                    }

                    total = topDocs.TotalHits;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "SearchWhenDelete error: {Message}", ex.Message);
                total = -1;
            }

            return total;
        }
    }
    
    internal partial class LuceneDocumentIndex
    {
        /// <summary>
        /// Removes documents whose Directory field starts with the given source. The cache is
        /// cleared and the writer operation queued only when the count is positive, so 0 or -1
        /// skips both steps.
        /// </summary>
        public async Task<int> RemoveBySource(string source)
        {
            const string indexField = "Directory";
            var query = QueryHelper.CreatePrefixQuery(source, indexField, true);
            var found = SearchWhenDelete(query);

            if (found > 0)
            {
                InvalidateCachedQuery(query);
                // A null source is recorded as an empty string in the operation info.
                await GetWriter().ExecuteAsync(new IndexOperationInfo("DeleteByDirectory", source ?? ""), false, false);
            }

            return found;
        }

        /// <summary>
        /// Unlike RemoveBySource, the cached query and term for the id are always invalidated, even
        /// when the count is 0 or -1. The delete is queued only for a positive count.
        /// </summary>
        public async Task<int> RemoveBySourceId(string id)
        {
            var query = new TermQuery(new Term("SourceId", id));
            int found = SearchWhenDelete(query);
            InvalidateCachedQuery(query);
            InvalidateCachedTerm(new Term("SourceId", id));
            if (found > 0)
                await GetWriter().ExecuteAsync(new IndexOperationInfo("DeleteBySourceId", id ?? ""), true, true);
            return found;
        }
    }

    internal partial class LuceneDocumentIndex
    {
        public async Task<PaginatedResult<DocumentSearchHit>> Search(FilterModel model, LexicalFilterModel filterModel) =>
            await Search(model, new LexicalFilter(filterModel));

        /// <summary>
        /// Requires a lexical document id and builds the query from the filter's fields against the
        /// current reader. When the filter has no pagination, it falls back to Pagination(0, 100,
        /// 1000).
        /// </summary>
        public async Task<PaginatedResult<DocumentSearchHit>> Search(FilterModel model, ISourceFilterModel filters)
        {
            if (IdGuard.IsMissing(filters.LexicalDocumentId))
                throw new InvalidOperationException($"{nameof(filters.LexicalDocumentId)} is required.");

            var query = LexicalQueryBuilder.Build(
                filters.Fields,
                filters.LexicalDocumentId.Value,
                GetSearcher().GetReader(),
                GetQueryOptions());
            return await Search(model,
                new LexicalFilter(new LexicalFilterModel(query,
                    filters.Pagination ?? new Pagination(0, 100, 1000),
                    null)));
        }
    }

    internal partial class LuceneDocumentIndex
    {
        protected override void CloseReaderResource(IndexIOLock<DirectoryReader> readerLock)
        {
            // Disposes the reader taken from the lock when the method ends.
            using var directoryReader = readerLock.GetIndexReader();
        }
    }
    
    internal partial class LuceneDocumentIndex
    {
        public LexicalDocument? Find(int doc)
        {
            return GetSearcher().Find(doc);
        }
        /// <summary>
        /// Turns the id into the index's key term before counting matches with it.
        /// </summary>
        public int CountByKeyTerm(string id)
        {
            var term = KeyTerms.GetKeyTerm(id);
            return GetSearcher().Count(term);
        }
        public LexicalDocument? FindByKeyTerm(string id)
        {
            var term = KeyTerms.GetKeyTerm(id);
            return GetSearcher().Find(term);
        }
        public LexicalDocument? Find(Term term)
        {
            return GetSearcher().Find(term);
        }

        /// <summary>
        /// Throws for a null model or for a model that yields no key term; otherwise it asks the
        /// writer to delete by that term.
        /// </summary>
        public void DeleteByKeyTerm(IFileDocument model)
        {
            if (model == null)
                throw new ArgumentNullException(nameof(model));

            var term = KeyTerms.GetKeyTermFromModel(model);
            if (term == null)
            {
                throw new ArgumentException(
                    $"Could not {nameof(KeyTerms.GetKeyTermFromModel)} from {typeof(IFileDocument).Name} {model}",
                    nameof(model));
            }

            GetWriter().Delete(term);
        }
        
        /// <summary>
        /// Looks the term up first and returns false without touching the writer when no document
        /// matches.
        /// </summary>
        public bool DeleteByKeyTerm(string id)
        {
            var term = KeyTerms.GetKeyTerm(id);
            if (!Find(term).HasValue)
                return false;
            
            GetWriter().Delete(term);
            return true;
        }
    }

    internal partial class LuceneDocumentIndex
    {
        /// <summary>
        /// Splits the stored Flags value on commas and keeps empty entries; the result is null when
        /// the field is absent.
        /// </summary>
        private static string[] GetDocumentFlags(Document doc) => doc.Get("Flags")
            ?.Split(',', StringSplitOptions.None);

        /// <summary>
        /// Reads tag and ratio pairs from the term vector of the raw recognition tag field; the
        /// other two RecognitionTag values are always 0.
        /// </summary>
        public RecognitionTag[] GetDocumentChunks(int doc)
        {
            return TermVectorTags.Read(GetSearcher().GetReader(), doc, "RecognitionTags_Raw")
                .Select(kv => new RecognitionTag(kv.Tag, kv.Ratio, 0f, 0f)).ToArray();
        }

        /// <summary>
        /// Parses the text with the classic QueryParser, using the given default field and
        /// DocumentAnalyzer; parse errors reach the caller.
        /// </summary>
        public SearchResultItemView[] Search(string term, string field = "Name")
        {
            Query query = new QueryParser(LuceneVersion.LUCENE_48, field, new DocumentAnalyzer())
                .Parse(term);
            return Search(new LexicalFilterModel(query,
                new Pagination(0, 10000, 1000),
                null));
        }
        
        public SearchResultItemView[] Search(Query query) => Search(new LexicalFilterModel(query,
            new Pagination(0, 10000, 1000),
            null));
        
        public SearchResultItemView[] Search(LexicalFilterModel model) => Search(new LexicalFilter(model));
        
        /// <summary>
        /// Validates the filter's model before searching. Returns null, not an empty array, when
        /// there are no items, and passes any search error to the filter's OnError before
        /// rethrowing it.
        /// </summary>
        public SearchResultItemView[] Search(LexicalFilter filter)
        {
            filter.GetModel().EnsureValid();
            try
            {
                var result = GetSearcher().Search(filter);
                if (result?.Items == null || result.Items.Count == 0)
                    return null;
                return result.Items.Select(ToSearchResultItem).ToArray();
            }
            catch (Exception error)
            {
                filter.OnError(error);
                throw;
            }
        }

        /// <summary>
        /// Builds the view from the Name, Directory, Path and Content stored fields, then adds the
        /// flags and the recognition tags read for the hit's document number.
        /// </summary>
        private SearchResultItemView ToSearchResultItem(LexicalDocument hit)
        {
            var document = hit.Document;
            KeyTerms.GetId(hit.Document);
            var name = document.Get("Name");
            var directory = document.Get("Directory");
            var path = document.Get("Path");
            var content = document.Get("Content");
            return new SearchResultItemView(name, directory, path, content,
                ContentType.Document, GetDocumentFlags(document), GetDocumentChunks(hit.DocId));
        }
    }
}
