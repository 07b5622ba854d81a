/*
 * Folder entity that adds optional lists of contained files and subfolders, so folders can nest
 * recursively.
 */
using System.Collections.Generic;
using VeltaZa.Backend.FileSystem.DTOs.MItems;

namespace VeltaZa.Backend.FileSystem.DTOs.M
{
    public class FileSystemFolder : AbstractFileSystemItem
    {
        public List<FileSystemFile>? Files { get; set; }
        public List<FileSystemFolder>? Children { get; set; }
    }
}
