/*
 * Base fetch request holding an item id string and an optional sequence of tag names.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemItemContentFetchModel
    {
        public string Id { get; set; }
        public IEnumerable<string> TagNames { get; set; }
    }
}
