/*
 * Names the two ways, numbered one and two, that a directory deletion check can be triggered; it
 * has no zero member.
 */
namespace VeltaZa.FileSystem.Directory.Service;

using VeltaZa.FileSystem.FileChange;
using VeltaZa.FileSystem.FileChange.ChangeDetect;
using VeltaZa.FileSystem.Contracts;


internal enum FileSystemDirectoryCheckDeletedBy
{
    StartupCheck = 1,
    RealTimeWatch = 2
}
