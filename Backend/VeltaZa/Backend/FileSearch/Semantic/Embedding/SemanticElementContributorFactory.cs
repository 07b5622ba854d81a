using VeltaZa.Backend.FileSystem.Contracts.Source;

namespace VeltaZa.Backend.FileSearch.Semantic.Embedding;

/// <summary>
/// The element contributors of a source.
/// </summary>
internal static class SemanticElementContributorFactory
{
    public static ISemanticElementContributor[] CreateContributors(ISemanticElementContributorFactory[] factories, SourceInfo source)
    {
        return factories.Select(factory => factory.Create(source)).Where(contributor => contributor is not null).ToArray();
    }
}
