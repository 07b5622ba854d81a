#nullable disable

using Priravio.Ddd.Contracts;

namespace VeltaZa.Backend.FileSystem.DTOs.MItems
{
    /// <summary>
    /// allows the system to support multiple tags per word
    /// </summary>
    [ValueObject]
    public class FileSystemItemTagLink
    {
        public AbstractFileSystemItem? FileSystemItem { get; set; }
        /// <summary>
        /// ItemType is kept apart from FileSystemItem; nothing here keeps the two in step.
        /// </summary>
        public string? ItemType { get; set; }

        public string? TagName { get; set; }
        public char SeparatorToTags { get; set; }
    }
}
