/*
 * File content payload, made by closing the generic content base over FileSystemFile.
 */
using VeltaZa.Backend.FileSystem.DTOs.M;
using VeltaZa.Backend.FileSystem.DTOs.MItems;

namespace VeltaZa.Backend.FileSystem.DTOs.B
{
    public class FileSystemFileContent:FileSystemContent<FileSystemFile>
    {
    }
}
