using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.ChangeScan;

namespace VeltaZa.Backend.FileSystem.FileChange;

/// <summary>The change scan of a folder (<see cref="FileSystemChangeFolderScanner"/>): registered when it is made, then run or resumed.</summary>
internal interface IFileSystemChangeScanner
{
    void Register(FileSystemChangeScanRequest request);

    Task<FileSystemChangeDetecting> ScanAsync(TaskContext context, FileSystemChangeScanRequest request);

    Task<FileSystemChangeDetecting> ResumeAsync(TaskContext context, FileSystemChangeScanResumeRequest request);
}
