using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Disruptor;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Microsoft.Extensions.Logging;
using Priravio.Collections.Pagination;
using SearchContext = VeltaZa.Backend.Search.Engine2.SearchContext;
using VeltaZa.eval;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The half of the index service over the writer host <c>IndexWriterHost</c>: its queue, reader, searches and maintenance.</summary>
internal partial class LuceneIndexService
{
    private const string IdField = "Id";

    private readonly object _readerLock = new();
    private DirectoryReader _reader;
    private IndexQueue _queue;

    private IndexWriterHost Host => _indexWriter.Host;

    protected IndexQueue GetIndexQueue() => _queue ??= new IndexQueue(Host);

    /// <summary>Reopens the reader the searches use when the index changed (always when <paramref name="forceReload"/>).</summary>
    protected void NotifyIndexChanged(string reason, bool forceReload)
    {
        lock (_readerLock)
        {
            var reader = _reader == null || forceReload ? Host.OpenNewReader() : DirectoryReader.OpenIfChanged(_reader, Host.Writer, true);
            if (reader == null)
            {
                return;
            }

            _reader?.Dispose();
            _reader = reader;
        }

        Logger.LogDebug("Index reader reopened: {Reason}", reason);
    }

    /// <summary>Commits what was written before the first realtime build, so its search sees the whole index.</summary>
    private async Task PrepareRealtimeIndexAsync(SearchContext context)
    {
        await GetIndexQueue().EnqueueAsync(new IndexQueueRequest("RealtimePrepare"), false, false);
        NotifyIndexChanged("RealtimePrepare", true);
    }

    private IWorkHandler<RealtimeIndexEvent> CreateEventHandler(IndexWriter writer) => new RealtimeIndexEventHandler(_coordinator, writer);

    /// <summary>Runs the search over the current reader: the hits' entries, best first.</summary>
    protected ValueTask<PaginatedResult<IndexedOmni>> RealtimeSearchAsync(LuceneSearchRequest request)
    {
        DirectoryReader reader;
        lock (_readerLock)
        {
            if (_reader == null)
            {
                _reader = Host.OpenNewReader();
            }

            reader = _reader;
            reader.IncRef();
        }

        try
        {
            var searcher = new IndexSearcher(reader);
            var take = request.Take < 1 ? 1 : request.Take;
            var top = searcher.Search(request.Query, request.Filter, take);
            IList<IndexedOmni> items = top.ScoreDocs.Select(x => IndexedOmni.From(searcher.Doc(x.Doc), x.Score)).ToList();
            return new ValueTask<PaginatedResult<IndexedOmni>>(new PaginatedResult<IndexedOmni>(1, take, top.TotalHits, items));
        }
        finally
        {
            reader.DecRef();
        }
    }

    /// <summary>
    /// Deletes the documents whose id another document, written later, also has; answers how many went and how many ids
    /// had more than one.
    /// </summary>
    public (int deleted, int duplicated) DeleteDuplicateDocuments()
    {
        var writer = Host.Writer;
        int deleted = 0, duplicated = 0;
        using (var reader = DirectoryReader.Open(writer, true))
        {
            var docs = new List<int>();
            foreach (var leaf in reader.Leaves)
            {
                var terms = leaf.AtomicReader.GetTerms(IdField)?.GetEnumerator();
                while (terms != null && terms.MoveNext())
                {
                    if (terms.DocFreq <= 1 && reader.Leaves.Count == 1)
                    {
                        continue;
                    }

                    docs.Clear();
                    foreach (var other in reader.Leaves)
                    {
                        var postings = other.AtomicReader.GetTermDocsEnum(new Term(IdField, terms.Term));
                        while (postings != null && postings.NextDoc() != DocIdSetIterator.NO_MORE_DOCS)
                        {
                            docs.Add(other.DocBase + postings.DocID);
                        }
                    }

                    // a duplicated id is met once per segment that holds it: handle it in the first
                    if (docs.Count <= 1 || docs[0] < leaf.DocBase)
                    {
                        continue;
                    }

                    duplicated++;
                    docs.Sort();
                    for (var i = 0; i < docs.Count - 1; i++)
                    {
                        if (writer.TryDeleteDocument(reader, docs[i]))
                        {
                            deleted++;
                        }
                    }
                }
            }
        }

        if (deleted > 0)
        {
            GetIndexQueue().EnqueueAsync(new IndexQueueRequest("DeleteDuplicateDocuments"), true, false).GetAwaiter().GetResult();
        }

        return (deleted, duplicated);
    }
}
