/*
 * File entity that extends the shared item base with an integer length.
 */
using VeltaZa.Backend.FileSystem.DTOs.MItems;

namespace VeltaZa.Backend.FileSystem.DTOs.M
{
    public class FileSystemFile : AbstractFileSystemItem
    {
        public int Length { get; set; }
    }
}
