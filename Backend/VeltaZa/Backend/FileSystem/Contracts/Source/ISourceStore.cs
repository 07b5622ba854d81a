namespace VeltaZa.Backend.FileSystem.Contracts.Source;

/// <summary>
/// The search sources (folders) of the program.
/// </summary>
internal interface ISourceStore
{
    /// <summary>The source whose folder holds <paramref name="path"/>, or null.</summary>
    SourceInfo GetOrDefault(string path);
}
