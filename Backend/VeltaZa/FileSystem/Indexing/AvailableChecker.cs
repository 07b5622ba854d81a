namespace VeltaZa.FileSystem.Indexing;

/// <summary>
/// Whether the semantic indexing is available (registered by the semantic indexing module).
/// </summary>
internal class AvailableChecker : IAvailableChecker
{
}
