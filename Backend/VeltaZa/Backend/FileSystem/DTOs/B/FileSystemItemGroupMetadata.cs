/*
 * Group metadata kept as string key/value pairs; the dictionary starts empty, not null.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemItemGroupMetadata
    {
        public Dictionary<string, string> Compositions { get; set; } = new();
    }
}
