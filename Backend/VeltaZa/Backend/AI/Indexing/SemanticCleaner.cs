using VeltaZa.Backend.Indexing.Contracts;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// Cleans up the semantic index (registered by the semantic indexing module).
/// </summary>
internal class SemanticCleaner : ICleanupWorker
{
}
