namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>A folder an index job covers, and how it is indexed.</summary>
internal record IndexProvider(string Directory, IndexType IndexType);
