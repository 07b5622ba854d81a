using Microsoft.Extensions.Logging;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.Indexing.Contracts;

namespace VeltaZa.AI.ImageRecognition;

/// <summary>
/// The resources the image recognition tagging of a source uses: the source, the taggers' registry and options, the file
/// systems, and the options of the profile.
/// </summary>
internal sealed class ImageRecognitionResourceProfile<TContext> : IIndexingResourceProfile<ImageRecognitionTaggingTask, TContext>
{
    private readonly FileSystemSourceDescriptor _source;
    private readonly ImageRecognitionPredictorRegistry _predictorRegistry;
    private readonly IImageRecognitionPredictorOptionsProvider _optionsProvider;
    private readonly IFileSystemServiceRegistry _fileSystemServiceRegistry;
    private readonly ILogger _logger;
    private readonly IndexingResourceProfileOptions? _profileOptions;

    public ImageRecognitionResourceProfile(FileSystemSourceDescriptor source, ImageRecognitionPredictorRegistry predictorRegistry,
        IImageRecognitionPredictorOptionsProvider optionsProvider, IFileSystemServiceRegistry fileSystemServiceRegistry, ILogger logger,
        IndexingResourceProfileOptions? profileOptions)
    {
        _source = source;
        _predictorRegistry = predictorRegistry;
        _optionsProvider = optionsProvider;
        _fileSystemServiceRegistry = fileSystemServiceRegistry;
        _logger = logger;
        _profileOptions = profileOptions;
    }
}
