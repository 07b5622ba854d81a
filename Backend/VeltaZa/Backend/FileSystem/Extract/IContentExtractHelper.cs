namespace VeltaZa.Backend.FileSystem.Extract;

/// <summary>
/// Reads the text of a file.
/// </summary>
internal interface IContentExtractHelper
{
    Task<ContentResolveResult> ResolveContentTextAsync(VeltaZa.AI.Semantic.FileSystem fileSystem);
}
