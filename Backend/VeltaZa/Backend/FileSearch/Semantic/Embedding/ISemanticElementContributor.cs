using VeltaZa.Backend.FileSystem.Contracts.Source;
using VeltaZa.Backend.Indexing.Core;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// Cuts a file into the semantic elements to embed.
/// </summary>
internal interface ISemanticElementContributor
{
    IEnumerable<ISemanticElement> Contribute(string contentText, VeltaZa.AI.Semantic.FileSystem fileSystem, SourceInfo source);
}
