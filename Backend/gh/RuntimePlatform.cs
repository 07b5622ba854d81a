/*
 * Detects the operating system once, in the static constructor, and stores the result in one
 * shared instance that GetCurrent returns. The checks run in order: Windows first, OSX only if not
 * Windows, Linux only if neither, so at most one of these three flags is true.
 */
using System.Runtime.InteropServices;

namespace gh;

internal class RuntimePlatform
{
    private bool isOsx;
    private bool isWindows;
    private bool isLinux;
    private bool isUnix;
    private bool isWindowsOrOsx;
    private static RuntimePlatform current;

    static RuntimePlatform()
    {
        var windows = RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        var osx = !windows && RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
        var linux = !windows && !osx && RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
        // Unix means only OSX or Linux; on a system matching none of the three checks, every flag
        // stays false.
        var unix = osx | linux;
        var windowsOrOsx = osx | windows;
        SetCurrent(new RuntimePlatform(){isWindowsOrOsx = windowsOrOsx, isWindows = windows, isOsx = osx, isLinux = linux, isUnix = unix});
    }

    public static RuntimePlatform GetCurrent() => current;

    private static void SetCurrent(RuntimePlatform platform) => current = platform;

    public bool IsOsx() => isOsx;

    public bool IsWindows() => isWindows;

    public bool IsWindowsOrOsx() => isWindowsOrOsx;

    public bool IsLinux() => isLinux;

    public bool IsUnix() => isUnix;
}
