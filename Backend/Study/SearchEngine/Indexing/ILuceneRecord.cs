using System;

namespace Study.SearchEngine.Indexing
{
    /// <summary>
    /// A file as the index stores it: the fields <see cref="FileMapping"/> writes into its Lucene document.
    /// </summary>
    internal interface ILuceneRecord
    {
        string Id { get; }

        string Name { get; }

        string Directory { get; }

        string Extension { get; }

        VeltaZa.Backend.FileSystem.FileType FileType { get; }

        long Size { get; }

        DateTime CreatedAtUtc { get; }

        DateTime LastWriteAtUtc { get; }

        DateTime LastAccessAtUtc { get; }
    }
}
