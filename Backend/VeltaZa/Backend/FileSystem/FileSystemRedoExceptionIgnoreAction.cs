/*
 * Describes a file system entry either by full path or by directory and name, filling in the
 * missing form lazily on first property read. Path combines directory and name, while Directory
 * and Name split the path with FileSystemPathHelper.SplitPath and cache both parts at once. Since
 * the getters write fields of a struct, the cached values land only in the copy being read.
 */
using System.Diagnostics;
using System.IO;

namespace VeltaZa.Backend.FileSystem
{
    [DebuggerDisplay("Path = {Path}, Type = {Type}")]
    internal struct FileSystemRedoExceptionIgnoreAction
    {
        public FileSystemRedoExceptionIgnoreAction(FileSystemInfoType type, string path)
        {
            file = null;
            Type = type;
            // The path-only form requires a path, because Directory and Name are later derived
            // from it.
            this.path = path ?? throw new ArgumentNullException(nameof(path));
            directory = null;
            name = null;
        }

        /// <summary>
        /// No null checks here, but reading Path passes both parts to Path.Combine, which throws on
        /// a null argument.
        /// </summary>
        public FileSystemRedoExceptionIgnoreAction(FileSystemInfoType type, string directory, string name)
        {
            file = null;
            Type = type;
            this.directory = directory;
            this.name = name;
            path = null;
        }

        public FileSystemRedoExceptionIgnoreAction(FileSystemInfoType type, string path, string directory, string name)
        {
            file = null;
            Type = type;
            this.directory = directory;
            this.name = name;
            this.path = path ?? throw new ArgumentNullException(nameof(path));
        }

        public FileSystemRedoExceptionIgnoreAction(FileSystemInfo file)
        {
            this.file = file ?? throw new ArgumentNullException(nameof(file));
            // Any FileSystemInfo that is not a FileInfo is typed Directory.
            Type = file is FileInfo ? FileSystemInfoType.File : FileSystemInfoType.Directory;
            if (file is FileInfo fileInfo)
                directory = fileInfo.DirectoryName;
            else if (file is DirectoryInfo directoryInfo)
                directory = directoryInfo.Parent?.FullName;
            else
                directory = null;
            name = file.Name;
            path = file.FullName;
        }

        private readonly FileSystemInfo? file;

        public readonly FileSystemInfoType Type;

        private string? path;

        public string Path
        {
            get
            {
                if (path is null)
                    path = System.IO.Path.Combine(directory, name);

                return path;
            }
        }

        public string Directory
        {
            get
            {
                // Fills both directory and name from one split, so a following Name read hits the
                // cache.
                if (directory is null)
                    FileSystemPathHelper.SplitPath(path, out directory, out name);

                return directory;
            }
        }

        private string? directory;

        public string Name
        {
            get
            {
                if (name is null)
                    FileSystemPathHelper.SplitPath(path, out directory, out name);

                return name;
            }
        }

        private string? name;

        public string PathOrName
        {
            get
            {
                // Returns the stored path without combining, so for the directory-and-name form
                // before Path is read this yields only the name.
                return path ?? name;
            }
        }

        public long? Length
        {
            get
            {
                // Only instances built from a FileInfo report a length; path-based instances
                // return null even for files.
                if (file is FileInfo info)
                    return info.Length;

                return null;
            }
        }
    }
}
