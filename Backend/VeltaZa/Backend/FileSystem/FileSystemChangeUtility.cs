using Priravio;
using Priravio.Diagnostics;
using System;
using System.IO;

namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// File system change utility.
    /// </summary>
    internal static class FileSystemChangeUtility
    {
        /// <summary>
        /// Gets file version.
        /// </summary>
        /// <param name="change">File change.</param>
        /// <returns>File version.</returns>
        public static int? GetFileVersion(IFileSystemChange change)
        {
            return change is IFileSystemVersionChange versionChange ? versionChange.FileVersion : null;
        }

        /// <summary>
        /// Satisfies version change.
        /// </summary>
        /// <param name="change">Change.</param>
        /// <returns>Whether version change is satisfied.</returns>
        public static bool SatisfiesVersionChange(IFileSystemChange change)
        {
            var newPath = change.NewPath;
            if (change.ChangeType != FileChangeType.Renamed)
            {
                return false;
            }

            if (newPath == null || !IsDisplayablePath(newPath))
            {
                return false;
            }

            if (File.Exists(change.Path))
            {
                change.ChangeType = FileChangeType.Modified;
            }
            else
            {
                change.ChangeType = FileChangeType.Deleted;
            }

            change.NewPath = null;
            return true;
        }

        /// <summary>
        /// Checks whether a file name can be displayed as a path.
        /// </summary>
        /// <param name="path">File path.</param>
        /// <returns>Whether a file name can be displayed as a path.</returns>
        public static bool IsDisplayablePath(string path)
        {
            if (path == null || path.Length <= 0)
            {
                return false;
            }

            if (!Platform.IsWindows())
            {
                return false;
            }

            return PathChecker.IsDisplayable(path);
        }

        /// <summary>
        /// Gets most recent path.
        /// </summary>
        /// <param name="change">File change.</param>
        /// <returns>Most recent path.</returns>
        public static string GetMostRecentPath(this IFileSystemChange change)
        {
            return change.NewPath ?? change.Path;
        }

        /// <summary>
        /// Gets parent directory renamed new path.
        /// </summary>
        /// <param name="change">File change.</param>
        /// <param name="subFileOldPath">Sub file path.</param>
        /// <returns>Sub file new path.</returns>
        public static string GetParentDirectoryRenamedNewPath(IFileSystemChange change, string subFileOldPath)
        {
            if (change.NewPath == null)
            {
                throw new ArgumentNullException(nameof(change.NewPath));
            }

            var fileName = subFileOldPath[change.Path.Length..].TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Path.Combine(change.NewPath, fileName);
        }

        /// <summary>
        /// Gets parent directory renamed new path.
        /// </summary>
        /// <param name="change">File change.</param>
        /// <param name="subFileOldPath">Sub file path.</param>
        /// <returns>Sub file new path.</returns>
        public static string GetParentDirectoryRenamedNewPath(IFileSystemVersionChange change, string subFileOldPath)
        {
            if (change.NewPath == null)
            {
                throw new ArgumentNullException(nameof(change.NewPath));
            }

            Assertion.Assert(subFileOldPath.StartsWith(change.Path, StringComparison.OrdinalIgnoreCase));

            var fileName = subFileOldPath[change.Path.Length..].TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            return Path.Combine(change.NewPath, fileName);
        }
    }
}
