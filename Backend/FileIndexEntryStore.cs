using System.Linq;
using Lucene.Net.Index;
using Lucene.Net.Search;
using NHibernate;
using Priravio.Collections.Pagination;
using VeltaZa;
using VeltaZa.eval;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// The file index's entries of the rows of tz_FileSystem: the index holds a file's document under the path the file had
/// when it was indexed, the path its row holds (the rows of a moved folder keep it until the move's batch is written).
/// It is also the lexical searcher of the similar search (BoxService BoxService): a search request's page of files.
/// </summary>
internal class FileIndexEntryStore
{
    private readonly IndexWriterHost _index;
    private readonly ISessionFactory _sessionFactory;

    public FileIndexEntryStore(IndexWriterHost index, ISessionFactory sessionFactory)
    {
        _index = index;
        _sessionFactory = sessionFactory;
    }

    /// <summary>The index entry of the row; none when the row is unknown or its file is not in the index.</summary>
    public IndexDocumentEntry? FindEntry(string id)
    {
        var key = GetStoredPath(id);
        if (key == null)
        {
            return null;
        }

        using var reader = _index.OpenNewReader();
        var searcher = new IndexSearcher(reader);
        var hits = searcher.Search(new TermQuery(new Term("Id", key)), 1);
        return hits.TotalHits == 0 ? null : new IndexDocumentEntry(hits.ScoreDocs[0].Doc, searcher.Doc(hits.ScoreDocs[0].Doc));
    }

    /// <summary>Puts the row's new document in the place of its entry, under the path of the document's file.</summary>
    public void ReplaceEntry(string id, FileIndexDocument<IFileObject> keywords, IndexingContext options, SourceIndexTarget index)
    {
        var key = GetStoredPath(id);
        var writer = index.WriterHost.Writer;
        if (key != null && key != keywords.Item.Path)
        {
            writer.DeleteDocuments(new Term("Id", key));
        }

        writer.UpdateDocument(new Term("Id", keywords.Item.Path), keywords.Document);
        index.WriterHost.RunAsync(new IndexWriteRequest("MoveEntry", keywords.Item.Path), new IndexWriteOptions { TriggerMerge = true, ApplyAllDeletes = true, Commit = true });
    }

    /// <summary>The page of files the request's query (and filter) finds in the index, best first.</summary>
    public Task<PaginatedResult<FileSearchResult>> SearchAsync(IServiceScopeContext context, SearchRequest request)
    {
        using var reader = _index.OpenNewReader();
        var searcher = new IndexSearcher(reader);
        var skip = request.Pagination.SkipCount;
        var top = searcher.Search(request.Query, request.Filter, Math.Max(1, skip + request.Pagination.TakeCount));
        var items = top.ScoreDocs.Skip(skip)
            .Select(hit => new FileSearchResult(ReadFile(searcher.Doc(hit.Doc)), hit.Score, null))
            .ToArray();
        return Task.FromResult(new PaginatedResult<FileSearchResult>(request.Pagination, top.TotalHits, items));
    }

    // the file of a document (as the index last saw it when the file is gone)
    private static FileItem ReadFile(Lucene.Net.Documents.Document document)
    {
        var path = document.Get("Path");
        var info = new FileInfo(path);
        return info.Exists
            ? FileItemExtensions.FromFileSystemInfo(info, document.Get("Id"), null)
            : new FileItem { Id = document.Get("Id"), Name = Path.GetFileName(path), Extension = Path.GetExtension(path), Directory = Path.GetDirectoryName(path), FileType = FileEntryType.File };
    }

    // the path tz_FileSystem holds for the row
    private string GetStoredPath(string id)
    {
        using var session = _sessionFactory.OpenStatelessSession();
        return session.Query<EntityFileSystem>().Where(x => x.Id == id).Select(x => x.Path).FirstOrDefault();
    }
}
