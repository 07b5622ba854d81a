using System;
using System.IO;
using System.Linq;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The Windows side of the NTFS volume index: whether the process may read volume devices (an elevated process on
/// Windows), a volume's name as a file name, and the volume device's handle (\\.\C:).
/// </summary>
internal static class gh_eval_oj
{
    /// <summary>Whether the process runs elevated on Windows (it may open volume devices).</summary>
    public static bool eval_b() => OperatingSystem.IsWindows() && Environment.IsPrivilegedProcess;

    /// <summary>Whether the host is Windows.</summary>
    public static bool eval_c() => OperatingSystem.IsWindows();

    /// <summary>The volume's name as a file name ("C:\" gives "C").</summary>
    public static string eval_b(string volumeName) => new string(volumeName.Where(char.IsLetterOrDigit).ToArray());

    /// <summary>Whether the drive holds an NTFS file system.</summary>
    public static bool eval_a(DriveInfo drive) => drive.DriveFormat == "NTFS";

    /// <summary>The device path of a volume: \\.\C: for "C:\".</summary>
    public static string eval_d(string volumeName) => @"\\.\" + volumeName.TrimEnd('\\', '/');

    /// <summary>Opens the volume device for reading; the caller owns the returned handle.</summary>
    public static IntPtr eval_c(string volumeName)
    {
        var handle = File.OpenHandle(eval_d(volumeName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
        var pointer = handle.DangerousGetHandle();
        handle.SetHandleAsInvalid();
        return pointer;
    }
}
