using Microsoft.Extensions.Logging;
using VeltaZa.Backend.AI.Semantic.Tagging;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.AI.ImageRecognition
{
    /// <summary>
    /// The image tagging of the indexing: a source with image recognition on gets the "ImageRecognition" resolve provider
    /// (<see cref="BehavioralResolveProvider{TPath}"/>), which tags its images with the source's models.
    /// </summary>
    internal class ImageRecognitionResolveProviderFactory : IResolveProviderFactory
    {
        private readonly ISemanticTagPredictor _semanticTagPredictor;
        private readonly IBehaviorService _behaviorService;
        private readonly ILoggerFactory _loggerFactory;

        public ImageRecognitionResolveProviderFactory(ISemanticTagPredictor semanticTagPredictor, IBehaviorService behaviorService, ILoggerFactory loggerFactory)
        {
            _behaviorService = behaviorService;
            _semanticTagPredictor = semanticTagPredictor;
            _loggerFactory = loggerFactory;
        }

        public ResolveProviderBase<IndexedFile, string>? Create(FileSystemSourceDescriptor source)
        {
            return source.SupportsImageRecognition()
                ? new BehavioralResolveProvider<string>(source, _semanticTagPredictor, _behaviorService, _loggerFactory.CreateLogger<BehavioralResolveProvider<string>>())
                : null;
        }
    }
}
