/*
 * Stores an entry's path, name, extension, type, write and access times and size, and keeps Path
 * consistent with Directory and Name. Path is cached in _path, rebuilt lazily after ClearPath, and
 * replaced wholesale by SetPath.
 */
using System;
using System.IO;

namespace VeltaZa.Backend.FileSystem
{
    internal partial class EntityFileSystem
    {
        public override string Path
        {
            get
            {
                // When no path is cached, Directory "C:\data" and Name "a.txt" give
                // "C:\data\a.txt", which is then cached; with no Directory the bare Name is
                // returned and nothing is cached.
                return _path == null
                    ? Directory == null ? Name : _path = System.IO.Path.Combine(Directory, Name)
                    : _path;
            }
            set { _path = value; }
        }

        private string _path;

        public void SetPath(string path)
        {
            FileSystemInfoReader.SplitPath(path, out var directory, out var name);
            Directory = directory;
            Name = name;
            // Unlike the FileSystemInfo constructor, no length limit applies here, and a name
            // without an extension yields an empty string rather than null.
            Extension = System.IO.Path.GetExtension(name);
            _path = path;
        }

        private string _name;

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private string _extension;

        public string Extension
        {
            get { return _extension; }
            set { _extension = value; }
        }

        private FileEntryType _fileType;

        public FileEntryType FileType
        {
            get { return _fileType; }
            set { _fileType = value; }
        }

        private DateTime _lastAccessAtUtc;

        public DateTime LastAccessAtUtc
        {
            get { return _lastAccessAtUtc; }
            set { _lastAccessAtUtc = value; }
        }

        private DateTime _lastWriteAtUtc;

        public DateTime LastWriteAtUtc
        {
            get { return _lastWriteAtUtc; }
            set { _lastWriteAtUtc = value; }
        }

        private long _size;

        public long Size
        {
            get { return _size; }
            set { _size = value; }
        }
        
        private FileSystemInfo _fileSystemInfo;

        public FileSystemInfo GetFileSystemInfo()
        {
            return _fileSystemInfo;
        }

        /// <summary>
        /// Clearing the cache makes the next Path read rebuild it from the current Directory and
        /// Name.
        /// </summary>
        public void ClearPath()
        {
            Path = null;
        }
    }
}
