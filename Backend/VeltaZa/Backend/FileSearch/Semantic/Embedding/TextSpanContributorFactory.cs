using VeltaZa.Backend.FileSystem.Contracts.Source;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// The text span contributor (file name and content chunks) for every source.
/// </summary>
internal class TextSpanContributorFactory : ISemanticElementContributorFactory
{
    public ISemanticElementContributor Create(SourceInfo source) => new TextSpanContributor();
}
