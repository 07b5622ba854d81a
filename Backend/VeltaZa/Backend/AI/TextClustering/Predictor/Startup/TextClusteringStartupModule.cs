using Priravio.Modularity;

namespace VeltaZa.Backend.AI.TextClustering.Predictor.Startup;

/// <summary>
/// The text clustering predictor at the start (no text clustering predictor is in the program; it registers nothing).
/// </summary>
internal class TextClusteringStartupModule : PriravioModule
{
}
