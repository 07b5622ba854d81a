namespace VeltaZa.Backend.Indexing.Contracts;

/// <summary>
/// A worker that cleans up an index (registered by the semantic indexing module).
/// </summary>
internal interface ICleanupWorker
{
}
