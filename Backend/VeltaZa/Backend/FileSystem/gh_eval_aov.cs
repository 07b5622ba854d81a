/*
 * Holds a file-system entry's status, source id and parent folder, and builds the entry either
 * from a live FileSystemInfo snapshot or by copying another IFileObject under a new status. Path,
 * name, extension, times and size live in the other part of the class, which both constructors
 * fill.
 */
using System;
using System.IO;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem
{
    [FlagAttribute]
    [System.Diagnostics.DebuggerDisplay("Id={Id},Name={Name},Directory={Directory},Version={Version}")]
    internal partial class EntityFileSystem : Entity, IFileObject, ISourceBound, IIdentifiable, IPathEntry, IFileIndexEntry, IFileEntry, IFileSystemEntry, IFileDocument
    {
        private FileEntryStatus _status;
        /// <summary>
        /// 文件状态
        /// </summary>
        public FileEntryStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        private string _sourceId;

        /// <summary>
        /// 源Id
        /// </summary>
        public string SourceId
        {
            get { return _sourceId; }
            set { _sourceId = value; }
        }

        private string _directory;

        /// <summary>
        /// 上级文件夹
        /// </summary>
        public string Directory
        {
            get { return _directory; }
            set { _directory = value; }
        }

        public EntityFileSystem()
        {
        }

        /// <summary>
        /// Captures a one-time snapshot of fsi and keeps it for GetFileSystemInfo; _path is set
        /// straight to FullName, so the Path getter never has to rebuild it.
        /// </summary>
        public EntityFileSystem(FileSystemInfo fsi, string id, string sourceId)
        {
            Id = id;
            SourceId = sourceId;
            _fileSystemInfo = fsi ?? throw new ArgumentNullException(nameof(fsi));
            var fileInfo = fsi as FileInfo;
            // Any FileSystemInfo that is not a FileInfo, such as a DirectoryInfo, is classed as a
            // directory, and its Size becomes 0.
            var fileType = fileInfo == null ? FileEntryType.Directory : FileEntryType.File;
            Name = fsi.Name;
            Directory = FileSystemInfoReader.GetDirectoryPart(fsi.FullName, fsi.Name);
            _path = fsi.FullName;
            SetupAtUtc = DateTime.UtcNow;
            // Empty extensions, or ones longer than MaximumExtensionLength, are stored as null
            // rather than kept.
            Extension = string.IsNullOrEmpty(fsi.Extension) || fsi.Extension.Length > MaximumExtensionLength ? null : fsi.Extension;
            CreatedAtUtc = fsi.CreationTimeUtc;
            LastWriteAtUtc = fsi.LastWriteTimeUtc;
            LastAccessAtUtc = fsi.LastAccessTimeUtc;
            FileType = fileType;
            Size = fileType == FileEntryType.File ? fileInfo.Length : 0;
        }

        /// <summary>
        /// Copies the descriptive fields of another entry and applies the given status; SourceId
        /// and the FileSystemInfo are not copied, so GetFileSystemInfo returns null on the copy.
        /// </summary>
        public EntityFileSystem(IFileObject source, FileEntryStatus status)
        {
            Id = source.Id;
            Version = source.Version;
            RowVersion = source.RowVersion;
            Status = status;
            _path = source.Path;
            Directory = source.Directory;
            Name = source.Name;
            Extension = source.Extension;
            FileType = source.FileType;
            CreatedAtUtc = source.CreatedAtUtc;
            LastAccessAtUtc = source.LastAccessAtUtc;
            LastWriteAtUtc = source.LastWriteAtUtc;
            SetupAtUtc = source.SetupAtUtc;
            Size = source.Size;
        }

        public override string ToString()
        {
            return $"Id = {Id}, Name={Name}, Directory={Directory}, Version={Version}, LatestVersion={LatestVersion}";
        }
    }
}
