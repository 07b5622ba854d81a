/*
 * Groups a file entity with its FileSystemInfo and FileMetadata for a resolved search hit.
 * FileEntity is a public field, while the file info and metadata are reached through getter and
 * setter pairs. Nothing here requires any of the three to be set, so each may still be null when
 * read.
 */
using System.IO;

namespace VeltaZa.Backend.FileSystem.Search.Resolver
{
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;

    using VeltaZa.Backend.FileSystem;
    using VeltaZa.Backend.FileSystem.Query;
    using VeltaZa.Backend.Search;
    using VeltaZa.Backend.Search.Contracts.Query.Analysis;
    using VeltaZa.Backend.Search.Contracts.Resolver;
    using VeltaZa.Backend.Search.Query.Analysis;
    using VeltaZa.Backend.TdNetLibrary;

    [DebuggerDisplay("FileEntity = {FileEntity}")]
    internal class ResolvedFile
    {
        public FileEntityInfo FileEntity;
        private FileSystemInfo _fileInfo;
        private FileMetadata _metadata;

        #region Properties
        public FileSystemInfo GetFileInfo() => _fileInfo;
        public void SetFileInfo(FileSystemInfo value) => _fileInfo = value;
        public FileMetadata GetMetadata() => _metadata;
        public void SetMetadata(FileMetadata value) => _metadata = value;
        #endregion
    }
}
