using VeltaZa.Backend.FileSystem.Contracts.Source;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// Makes the element contributor of a source, or null when the source gets none of its kind.
/// </summary>
internal interface ISemanticElementContributorFactory
{
    ISemanticElementContributor Create(SourceInfo source);
}
