/*
 * Wraps one Lucene DirectoryReader to run searches, fetch stored documents by term or document id,
 * and list a field's most frequent terms. Each search builds a fresh IndexSearcher over the same
 * reader and applies the query's similarity when the query supplies one. Term lookups share one
 * helper that takes the requested hit count, and an empty result becomes null or -1 for callers.
 * Disposal cancels the token source, disposes the reader and then calls eval_d on the gh_eval_bl
 * built over that reader.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Misc;
using Lucene.Net.Queries.Function;
using Lucene.Net.Queries.Function.ValueSources;
using Lucene.Net.Search;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;

namespace VeltaZa.Backend.Implements.Knn.SftaiGeo;

internal class GeoIndexReader : IDisposable
{
    private readonly ILogger logger;
    private readonly DirectoryReader reader;
    private readonly gh_eval_bl<DirectoryReader> searcherManager;
    private readonly CancellationTokenSource cancellation;

    private bool disposed;

    public DirectoryReader Reader => reader;

    public GeoIndexReader(DirectoryReader directoryReader, ILogger indexLogger)
    {
        logger = indexLogger;
        cancellation = new CancellationTokenSource();
        reader = directoryReader;
        searcherManager = new gh_eval_bl<DirectoryReader>(reader);
    }

    /// <summary>
    /// Lucene returns null when the index has not changed; the returned reader is not stored here,
    /// so this instance keeps using its original reader and the caller owns the new one.
    /// </summary>
    public DirectoryReader OpenIfChanged()
    {
        return DirectoryReader.OpenIfChanged(reader);
    }

    public PaginatedResult<gh_eval_lb> Search(gh_eval_ll request)
    {
        var searcher = new IndexSearcher(reader);
        // The request's eval_g object receives the searcher before the query runs and is passed on
        // to eval_a; eval_f then receives the result before it is returned.
        request.eval_g().da(searcher);
        ApplySimilarity(request.eval_h(), searcher);
        var result = gh_eval_kk.eval_a(request.eval_h(), searcher, request.eval_g());
        request.eval_f(result);
        return result;
    }

    public PaginatedResult<gh_eval_lb> Search(gh_eval_lk query)
    {
        var searcher = new IndexSearcher(reader);
        ApplySimilarity(query, searcher);
        return gh_eval_kk.eval_a(query, searcher);
    }

    private static void ApplySimilarity(gh_eval_lk query, IndexSearcher searcher)
    {
        var similarity = query.eval_i();
        // A null similarity leaves the searcher's default scoring in place.
        if (similarity != null)
            searcher.Similarity = similarity;
    }

    public IList<gh_eval_po> GetHighFreqTerms(string fieldName, int top = 100)
    {
        DirectoryReader currentReader = reader;

        // An index with no slots or no live documents yields null rather than an empty list, so
        // callers must check for null.
        if (currentReader.MaxDoc == 0)
           return null;
        if (currentReader.NumDocs == 0)
           return null;
        var comparer = new HighFreqTerms.DocFreqComparer();
        // The term text is cut out of TermStats.ToString(): it starts after this 16-character
        // prefix and ends at the DocFreq marker. For a string such as "TermStats: Term=geo
        // DocFreq=5", the marker sits at index 19, so Substring(16, 3) gives "geo".
        int termOffset = "TermStats: Term=".Length;
        const string docFreqMarker = " DocFreq=";

        TermStats[] termStats;
        try
        {
            termStats = Lucene.Net.Misc.HighFreqTerms.GetHighFreqTerms(currentReader, top, fieldName, comparer);
        }
        catch (Exception exception)
        {
            // Any failure in the Lucene call is logged and reported to the caller as null.
            logger.LogError(exception, "Error GetHighFreqTerms for {FieldName} {EMessage}", fieldName, exception.Message);
            return null;
        }

        return ToTermItems(termStats, docFreqMarker, termOffset);
    }

    private static IList<gh_eval_po> ToTermItems(TermStats[] termStats, string docFreqMarker, int termOffset)
    {
        // The array is sized for every stat, but count tracks only the kept entries, and the
        // result is built from the array together with 0 and count.
        var items = new gh_eval_po[termStats.Length];
        int count = 0;
        for (int index = 0; index < termStats.Length; index++)
        {
            var stats = termStats[index];
            string text = stats.ToString();
            int markerIndex = text.IndexOf(docFreqMarker, StringComparison.Ordinal);
            string term = text.Substring(termOffset, markerIndex - termOffset);
            // Single-character terms are skipped, so fewer than top items may come back.
            if (term.Length == 1)
               continue;
            items[count++] = new gh_eval_po(stats, term);
        }

        return new gh_eval_aby<gh_eval_po>(items, 0, count);
    }

    public Document GetLastDocument()
    {
        DirectoryReader currentReader = reader;
        Document document = null;
        // Walks backward from the highest document id and stops at the first non-null document; an
        // index with MaxDoc 0 returns null.
        for (int docId = currentReader.MaxDoc - 1; docId >= 0; docId--)
        {
            document = currentReader.Document(docId);
            if (document != null) break;
        }

        return document;
    }

    public Document[] GetDocuments(Term term, int count)
    {
        var currentReader = reader;

        TopDocs topDocs = SearchTerm(term, count, currentReader);
        if (IsEmpty(topDocs))
            return null;

        // Hits are mapped to stored documents in the order the helper returned them.
        return topDocs.ScoreDocs.Select(scoreDoc => currentReader.Document(scoreDoc.Doc)).ToArray();
    }

    public gh_eval_lb? FindFirst(Term term)
    {
        var currentReader = reader;
        TopDocs topDocs = SearchTerm(term, 1, currentReader);
        if (IsEmpty(topDocs))
            return null;

        var docId = topDocs.ScoreDocs[0].Doc;
        return new gh_eval_lb(docId, currentReader.Document(docId));
    }

    public gh_eval_lb? GetByDocId(int docId)
    {
        var currentReader = reader;

        // The id is rejected when eval_a returns true or when it is at or beyond MaxDoc.
        if (gh_eval_la.eval_a(docId))
           return null;
        if (docId >= currentReader.MaxDoc)
           return null;

        var document = currentReader.Document(docId);
        if (document == null)
           return null;

        return new gh_eval_lb(docId, document);
    }

    private static bool IsEmpty([NotNullWhen(false)] TopDocs? topDocs)
    {
        // A null TopDocs or one that eval_a reports as empty both count as empty; NotNullWhen lets
        // callers read ScoreDocs after a false result.
        return topDocs is null || gh_eval_kj.eval_a(topDocs);
    }

    public TopDocs SearchTerm(Term term, int count)
    {
        var currentReader = reader;
        return gh_eval_kj.eval_a(term, count, currentReader);
    }

    private static TopDocs SearchTerm(Term term, int count, DirectoryReader directoryReader)
    {
        return gh_eval_kj.eval_a(term, count, directoryReader);
    }

    public int GetDocId(Term term)
    {
        TopDocs topDocs = SearchTerm(term, 1);
        // -1 means the term matched no document.
        if (IsEmpty(topDocs))
           return -1;
        return topDocs.ScoreDocs[0].Doc;
    }

    private static SumSingleFunction CreateTermFrequencySum(BooleanQuery query)
    {
        // The HashSet removes duplicate terms, so a query that holds "geo:a" twice and "geo:b"
        // once builds two term-frequency sources that are summed.
        var terms = new HashSet<Term>();
        query.ExtractTerms(terms);
        var sources = new ValueSource[terms.Count()];
        int index = 0;
        foreach (Term term in terms)
        {
            string field = term.Field;
            sources[index++] = new TermFreqValueSource(field, term.Text(), field, term.Bytes);
        }
        return new SumSingleFunction(sources);
    }

    public void Dispose() => Dispose(true);

    protected virtual void Dispose(bool disposing)
    {
        if (!disposing) return;

        if (disposed) return;

        // The flag is written only after all three steps below, so a repeated call returns early
        // only once they have completed.
        if (Volatile.Read(ref disposed)) return;

        if (cancellation.IsCancellationRequested == false)
           cancellation.Cancel();
        if (reader is not null)
           reader.Dispose();
        if (searcherManager is not null)
           searcherManager.eval_d();

        Volatile.Write(ref disposed, true);
    }
}
