/*
 * Folder content payload over FileSystemFolder that adds an optional list of wrapped child entries
 * for tree display.
 */
using System.Collections.Generic;
using VeltaZa.Backend.FileSystem.DTOs.M;
using VeltaZa.Backend.FileSystem.DTOs.MItems;

namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemFolderContent:FileSystemContent<FileSystemFolder>
    {
        public List<FileSystemItemContentChildItemWrapper>? Children { get; set; }
    }
}
