using Priravio.Modularity;

namespace VeltaZa.Backend.AI.Semantic.Tagging.Startup;

/// <summary>
/// The images' tagging at the start: the image recognition module (the tagger manager and the integrated WD14 tagger).
/// </summary>
[DependsOn(typeof(VeltaZa.AI.ImageRecognition.ImageRecognitionModule))]
internal class TaggingStartupModule : PriravioModule
{
}
