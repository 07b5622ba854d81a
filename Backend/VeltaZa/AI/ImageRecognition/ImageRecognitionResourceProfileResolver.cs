/*
 * Works out what resources image-recognition tagging needs for a file-system source.
 * ResolveForSource first checks that the source supports image recognition. It then hands the
 * predictor registry, options provider, file-system registry and logger to a new profile typed by
 * the caller's context. ResolveForFile does not use those collaborators: it estimates VRAM
 * directly from the source's content-resolve options, multiplying a fixed per-model amount by the
 * number of configured model types.
 */
using VeltaZa.FileSystem.Contracts;
using VeltaZa.Indexing.Contracts;
using Microsoft.Extensions.Logging;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// Resource profile resolver for image-recognition tagging tasks.
/// </summary>
internal class ImageRecognitionResourceProfileResolver : IIndexingResourceProfileResolver<ImageRecognitionTaggingTask>
{
    /// <summary>
    /// Fixed VRAM reserved per configured image-recognition model.
    /// </summary>
    private const float EstimatedVramGbPerModel = 1.2f;

    private readonly ImageRecognitionPredictorRegistry predictorRegistry;
    private readonly IImageRecognitionPredictorOptionsProvider optionsProvider;
    private readonly IFileSystemServiceRegistry fileSystemServiceRegistry;
    private readonly ILogger<ImageRecognitionResourceProfileResolver> logger;

    public ImageRecognitionResourceProfileResolver(
        ImageRecognitionPredictorRegistry predictorRegistry,
        IImageRecognitionPredictorOptionsProvider optionsProvider,
        IFileSystemServiceRegistry fileSystemServiceRegistry,
        ILogger<ImageRecognitionResourceProfileResolver> logger)
    {
        this.predictorRegistry = predictorRegistry;
        this.optionsProvider = optionsProvider;
        this.fileSystemServiceRegistry = fileSystemServiceRegistry;
        this.logger = logger;
    }

    /// <inheritdoc />
    public IIndexingResourceProfile<ImageRecognitionTaggingTask, TContext>? ResolveForSource<TContext>(
        FileSystemSourceDescriptor fileSystemSource,
        IndexingResourceProfileOptions? profileOptions = null)
    {
        // An unsupported source is logged with its directory and id and yields null rather than an
        // exception.
        if (!fileSystemSource.SupportsImageRecognition())
        {
            logger.LogError(
                "Can not use image recognition resource profile resolver when tagging file system: " +
                "{FileSystemName} ({FileSystemId}) does not support image recognition.",
                fileSystemSource.Directory,
                fileSystemSource.Id);
            return null;
        }

        // A new profile is built on each call, and the optional profile options are passed through
        // unchanged.
        return new ImageRecognitionResourceProfile<TContext>(
            fileSystemSource,
            predictorRegistry,
            optionsProvider,
            fileSystemServiceRegistry,
            logger,
            profileOptions);
    }

        /// <summary>
        /// Estimate the sequential-session lifetime resource profile directly from options.
        /// </summary>
        public IndexingResourceProfile ResolveForFile(FileSystemSourceDescriptor fileSystemSource)
        {
            // If image-recognition options are missing or disabled, the empty profile is returned,
            // so no VRAM is reserved.
            if (fileSystemSource.ContentResolveOptions.ImageRecognition is not { Enabled: true } options)
            {
                return IndexingResourceProfile.Empty;
            }

            // A null or empty model-type array still counts as one model. For example, three types
            // give 3 × 1.2 = 3.6 GB, and none give 1.2 GB.
            var modelCount = Math.Max(1, options.ModelTypes?.Length ?? 1);
            var requiredVramGb = modelCount * EstimatedVramGbPerModel;

            return new IndexingResourceProfile(
                ImageRecognitionConstants.ResourceName,
                MemorySize.FromGb(requiredVramGb),
                IndexingResourceSessionPolicy.SequentialMutatingTask
            );
        }
    }
