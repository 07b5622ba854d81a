using VeltaZa.Core;

namespace VeltaZa.Backend.AI.Indexing;

/// <summary>
/// The semantic options of the program's settings (its settings name none: the embeddings are made here).
/// </summary>
internal class SemanticOption(AppSettings settings) : SemanticOptions
{
}
