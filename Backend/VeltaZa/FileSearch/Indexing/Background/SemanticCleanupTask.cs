namespace VeltaZa.FileSearch.Indexing.Background;

/// <summary>
/// The semantic index clean-up task of the semantic indexing module.
/// </summary>
internal class SemanticCleanupTask
{
}
