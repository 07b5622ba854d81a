namespace VeltaZa.FileSystem.FileAnalysis;

using VeltaZa;

/// <summary>
/// Document Reader.
/// </summary>
internal interface IFileContentAnalyzer : ITransientDependency
{
    bool IsUsable(FileInfo fileInfo);

    /// <summary>
    /// Extension names will be processed.
    /// </summary>
    HashSet<string> SupportExtensionNames { get; }

    bool IsUsable(string filePath);

    bool IsOcrRequired(FileInfo fileInfo);

    /// <summary>
    /// Get text content from target file.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    Task<string> GetFileText(FileContentContext context);

    /// <summary>
    /// Reader counterpart of GetFileText, for reading content without holding it all in one string.
    /// </summary>
    Task<TextReader> GetTextReader(FileContentContext context);
}

internal enum ExtensionValidType
{
    /// <summary>
    /// Include is 0, so an unset value means Include.
    /// </summary>
    Include = 0,
    Exclude = 1
}
