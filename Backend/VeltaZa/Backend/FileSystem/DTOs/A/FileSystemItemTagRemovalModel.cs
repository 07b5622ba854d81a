/*
 * Tag removal request whose TagNames starts as an empty list rather than null.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemItemTagRemovalModel
    {
        public string FileSystemItemId { get; set; }

        public List<string> TagNames { get; set; } = [];
    }
}
