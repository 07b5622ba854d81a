/*
 * Request model that adds a drive letter to the shared fetch-model fields.
 */
using VeltaZa.Dependency.Backend.FileSystem.Contracts.DTOs.A;

namespace VeltaZa.Backend.FileSystem.DTOs.A
{
    public class FileSystemDriveFetchModel : EObjectFetchModel
    {
        public string DriveLetter { get; set; } = null!;
    }
}
