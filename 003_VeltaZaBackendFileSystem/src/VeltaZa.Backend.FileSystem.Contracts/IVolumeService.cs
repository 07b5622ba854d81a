using System.IO;

namespace VeltaZa.Backend.FileSystem.Contracts;

/// <summary>
/// The volumes (drives, mount points) the file system knows: the volume of a path, the NTFS volumes.
/// </summary>
internal interface IVolumeService
{
    gh_eval_oi? eval_a(DirectoryInfo A_0);

    gh_eval_oi? eval_a(string? A_0);

    gh_eval_oi[] a();
}
