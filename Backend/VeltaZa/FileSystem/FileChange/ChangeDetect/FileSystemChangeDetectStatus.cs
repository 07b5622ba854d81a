/*
 * Stages of a change-detection run, from Pending to a final outcome.
 */
namespace VeltaZa.FileSystem.FileChange.ChangeDetect;

internal enum FileSystemChangeDetectStatus
{
    None = 0,
    Canceled = 10,
    Pending = 20,
    InProgress = 30,
    Fail = 40,
    Completed = 50
}
