/*
 * Maps file-entry objects to filesystem paths and System.IO objects, and wraps System.IO entries
 * back into entry types. GetPathCore resolves a path by the entry's concrete type, falling back to
 * directory plus name, and GetFileSystemInfo turns that path into a DirectoryInfo or FileInfo.
 */
using System;
using System.IO;
using VeltaZa.Common.Extensions;

namespace VeltaZa.Backend.FileSystem.Core.Internal
{
    internal static class FileSystemInfoEx
    {
        public static bool IsFolder(this FEFolder f) => !string.IsNullOrEmpty(f.Id);

        public static FileSystemInfo GetFileSystemInfo(this FEFolder FEFolder)
        {
            var path = FEFolder.GetPathCore();
            // Only the Folder file type yields a DirectoryInfo; every other type is wrapped as a
            // FileInfo.
            if (FEFolder.FileType == eFileType.Folder)
            {
                return new DirectoryInfo(path);
            }
            else
            {
                return new FileInfo(path);
            }
        }

        public static string GetPathCore(this RmFolderOpen fsi)
            => fsi.Path;

        public static string? GetFolderId<FileEva_>(this FileEva_ fEFolder) where FileEva_ : FileEva
            => fEFolder switch
            {
                FEFolder folder => folder.Id,
                _ => null,
            };

        public static string GetPathCore<TFileEva>(this TFileEva f) where TFileEva : FileEva
        {
            // Cases are tried top to bottom, so an entry matching several of these types takes the
            // first matching case's Path.
            switch (f)
            {
                case FEFolderOpen FEFolderOpen:
                    return FEFolderOpen.Path;
                case RmFolderOpen rmFolderOpen:
                    return rmFolderOpen.Path;
                case FEFolder _FEFolder:
                    return _FEFolder.Path;
                default:
                    // Example: Directory "a" and Name "b.txt" give "a" joined to "b.txt" with the
                    // platform separator; with no Directory, the bare Name is returned.
                    if (f.Directory != null)
                    {
                        return Path.Combine(f.Directory, f.Name);
                    }

                    return f.Name;
            }
        }

        public static FEFolderImpl ToFEFolderOpen(FileSystemInfo fsi, string? directory = null, string? name = null)
            => new FEFolderImpl(fsi, directory, name);

        public static RmFolderOpen ToRmFolderOpen(FileSystemInfo fsi) => ToRmFolderOpen(fsi, null, null);

        public static RmFolderOpen ToRmFolderOpen(FileSystemInfo fsi, FEDirectory? defaultDirectory, string? defaultDirName)
        {
            if (fsi == null)
                throw new ArgumentNullException(nameof(fsi));

            // Any FileSystemInfo that is not a FileInfo, such as a DirectoryInfo, is treated as a
            // folder.
            var fileType = fsi is FileInfo ? eFileType.SingleFile : eFileType.Folder;

            var directory = defaultDirectory?.GetPath(in fileType);

            return new RmFolderOpen(fsi, directory, defaultDirName);
        }
    }
}
