/*
 * Supplies semantic-embedding indexing for a file system source. CreateTask selects the
 * normalizers that apply to the source and builds a SemanticIndexingTask that shares the
 * extractor, search service and logger; it returns null when no normalizer applies.
 * CalculateProfile reports a fixed memory need under the "TextSpanEmbedding" pass key with a
 * blocking session policy. It returns an empty profile when the source's content options allow no
 * semantic file.
 */
using Microsoft.Extensions.Logging;
using VeltaZa.AI.Semantic;
using VeltaZa.Backend.AI.Content;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.Indexing.Contracts;

namespace VeltaZa.Backend.AI.Semantic;

internal class SemanticIndexingResourceProvider : IIndexingResourceProvider<FileIndexingItem>
{
    /// <summary>
    /// Memory in gigabytes claimed for the embedding pass, converted through MemorySize.FromGb.
    /// </summary>
    private const float SemanticMemoryGb = 0.8f;
    private readonly IContentTextExtractor textExtractor;
    private readonly ISemanticSearchService<ITextSpanEmbedFormat> semanticSearchService;
    private readonly ISemanticTextNormalizer[] semanticTextNormalizers;
    private readonly ILogger<SemanticIndexingResourceProvider> logger;

    public SemanticIndexingResourceProvider(
        IContentTextExtractor textExtractor,
        ISemanticSearchService<ITextSpanEmbedFormat> semanticSearchService,
        ISemanticTextNormalizer[] semanticTextNormalizers,
        ILogger<SemanticIndexingResourceProvider> logger)
    {
        this.textExtractor = textExtractor;
        this.semanticSearchService = semanticSearchService;
        this.semanticTextNormalizers = semanticTextNormalizers;
        this.logger = logger;
    }

    /// <summary>
    ///     创建语义索引任务
    /// </summary>
    public IFileSystemSourceIndexingTask<FileIndexingItem, TResult>? CreateTask<TResult>(
        FileSystemSourceDescriptor fileSystemSourceDescriptor,
        IndexingResourceContext? context = null)
    {
        var normalizers =
            SemanticTextNormalizerSelector.Select(semanticTextNormalizers, fileSystemSourceDescriptor);

        // With no applicable normalizer there is nothing to embed, so callers get null rather than
        // an empty task.
        if (normalizers.Length == 0)
        {
            return null;
        }

        return new SemanticIndexingTask<TResult>(fileSystemSourceDescriptor, textExtractor, semanticSearchService,
            normalizers, logger, context);
    }

    /// <summary>
    ///     计算索引资源的占用
    /// </summary>
    public IndexingResourceProfile CalculateProfile(FileSystemSourceDescriptor fileSystemSourceDescriptor)
    {
        // Sources where no file can be semantically resolved reserve no memory and get no pass
        // key.
        if (!fileSystemSourceDescriptor.ContentResolveOptions.CanAnyFileSemantic())
        {
            return IndexingResourceProfile.Empty;
        }

        return new IndexingResourceProfile(
            passKey: "TextSpanEmbedding",
            memorySize: MemorySize.FromGb(SemanticMemoryGb),
            sessionPolicy: IndexingResourceSessionPolicy.Blocking);
    }
}
