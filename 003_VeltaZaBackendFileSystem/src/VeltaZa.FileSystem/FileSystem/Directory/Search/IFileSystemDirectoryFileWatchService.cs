namespace VeltaZa.FileSystem.Directory.Service;

using VeltaZa.FileSystem.Block;
using VeltaZa.FileSystem.FileChange;
using VeltaZa.FileSystem.FileChange.ChangeDetect;
using VeltaZa.FileSystem.FileChange.ChangeDetect.Task;
using VeltaZa.FileSystem.FileWatch;
using VeltaZa.FileSystem.Contracts;
using VeltaZa.FileSystem.Contracts.Directory.Convention;


internal enum FileSystemDirectoryCheckDeletedBy
{
    StartupCheck = 1,
    RealTimeWatch = 2
}
