/*
 * Tag registration request that pairs an item id with tag names; TagNames defaults to null.
 */
using System.Collections.Generic;

namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemItemTagRegisterModel 
    {
        public string FileSystemItemId { get; set; }

        public IEnumerable<string> TagNames { get; set; }
    }
}
