namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The file system the index services read (LuceneIndexService takes it; it calls none of its members).</summary>
internal interface IFileSystem
{
}
