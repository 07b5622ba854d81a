/*
 * Initialization request whose nullable CreateDrives flag can be true, false or unset.
 */
namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemInitializeRequest
    {
        public bool? CreateDrives { get; set; }

    }
}
