namespace VeltaZa.Backend.AI.Semantic.Model;

/// <summary>
/// The semantic index's aggregated state in the file system store, made at start by SemanticStoreStartupInitializer.
/// </summary>
internal class SemanticAggregatedIndexState
{
}
