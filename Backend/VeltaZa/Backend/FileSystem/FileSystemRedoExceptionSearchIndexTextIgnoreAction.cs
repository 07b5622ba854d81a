/*
 * Extends the index ignore action by keeping the project link regex in its own public field, while
 * passing every constructor argument unchanged to the base.
 */
using System.Text.RegularExpressions;

namespace VeltaZa.Backend.FileSystem
{
    internal class FileSystemRedoExceptionSearchIndexTextIgnoreAction : FileSystemRedoExceptionIndexIgnoreAction
    {
        public FileSystemRedoExceptionSearchIndexTextIgnoreAction(
            FileSystemRedoExceptionContext entity,
            string path,
            FileSystemInfoType type,
            string text,
            Regex projectLinkPattern,
            Func<FileSystemIndexContext, FileSystemIndexPriority> priorityFunc) : base(
                entity,
                path,
                type,
                text,
                projectLinkPattern,
                priorityFunc)
        {
            ProjectLinkPattern = projectLinkPattern;
        }

        public readonly Regex ProjectLinkPattern;

        /// <summary>
        /// Marked NonSerialized, so serializers that honor the attribute skip it and a deserialized
        /// instance starts with null here.
        /// </summary>
        [NonSerialized]
        private string? matchedProjectNumber;
    }
}
