using System.IO;
using Lucene.Net.Store;
using Microsoft.Extensions.Logging;
using VeltaZa.Backend.Indexing;
using VeltaZa.Core.Domains.Nodes;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>
/// Creates file searchers over an in-memory, on-disk or given index
/// </summary>
internal class FileSearcherFactory
{
    private IStorageContext _storageContext;
    private readonly IRepository<Node> _nodeRepository;
    private readonly ILogger<FileSearcher> _logger;
    private readonly IContentExtractor _contentExtractor;

    public FileSearcherFactory(
        IStorageContext storageContext,
        IRepository<Node> nodeRepository,
        ILogger<FileSearcher> logger,
        IContentExtractor contentExtractor)
    {
        _storageContext = storageContext;
        _nodeRepository = nodeRepository;
        _logger = logger;
        _contentExtractor = contentExtractor;
    }

    /// <summary>
    /// Searcher over an in-memory index
    /// </summary>
    public FileSearcher Create()
    {
        // The index lives in memory only and is lost once the searcher and its context are
        // discarded.
        var context = new IndexContext(new LuceneDirectoryIndexStorage(new RAMDirectory(), true), null);
        return Create(context);
    }

    /// <summary>
    /// Searcher over an index stored in the given directory
    /// </summary>
    public FileSearcher Create(string indexPath)
    {
        // Constructing DirectoryInfo neither checks nor creates the directory at indexPath.
        var context = new IndexContext(new FileSystemIndexStorage(new DirectoryInfo(indexPath)), null);
        return Create(context);
    }

    /// <summary>
    /// Searcher over the given index
    /// </summary>
    public FileSearcher Create(IndexContext context)
    {
        // Every searcher shares the same injected storage context, repository, extractor and
        // logger; only the index context differs.
        return new FileSearcher(context, _storageContext, _contentExtractor, _nodeRepository, _logger);
    }
}
