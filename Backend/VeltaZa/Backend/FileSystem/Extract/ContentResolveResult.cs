namespace VeltaZa.Backend.FileSystem.Extract;

/// <summary>
/// The text read from a file; null when it has none that could be read.
/// </summary>
internal record ContentResolveResult(string ContentText);
