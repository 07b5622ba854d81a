/*
 * Detects the operating system once, in the static constructor. Filesystem probes set the Windows,
 * Linux and macOS flags, and RuntimeInformation separately sets the platform value, so the two
 * results are independent. Any unrecognised system throws PlatformNotSupportedException, which
 * callers see as TypeInitializationException on first use. SetPlatform changes only the platform
 * value, never the flags.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Priravio;

internal static class PlatformInfo
{
    private static OSPlatform platform;
    private static bool isWindows;
    private static bool isLinux;
    private static bool isMacOS;

    static PlatformInfo()
    {
        string errorMessage = default!;
        string str = Environment.GetEnvironmentVariable("windir");
        // The windir variable counts only if it contains a backslash and names an existing
        // directory.
        if (!string.IsNullOrEmpty(str) && str.Contains("\\") && Directory.Exists(str))
        {
            isWindows = true;
        }
        else if (File.Exists("/proc/sys/kernel/ostype"))
        {
            errorMessage = File.ReadAllText("/proc/sys/kernel/ostype");
            // File text such as "Linux\n" passes this case-insensitive prefix test; any other text
            // is thrown as the exception message.
            if (!errorMessage.StartsWith("Linux", StringComparison.OrdinalIgnoreCase))
                throw new PlatformNotSupportedException(errorMessage);
            isLinux = true;
        }
        else if (File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
        {
            isMacOS = true;
        }
        else
        {
            throw new PlatformNotSupportedException();
        }

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            platform = OSPlatform.Windows;
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            platform = OSPlatform.OSX;
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            platform = OSPlatform.Linux;
        else
            throw new PlatformNotSupportedException();
    }

    public static OSPlatform GetPlatform() => platform;

    public static void SetPlatform(OSPlatform value) => platform = value;

    public static bool IsWindows() => isWindows;

    public static bool IsUnix() => isLinux || isMacOS;

    public static bool IsMacOS() => isMacOS;

    public static string GetName()
    {
        // Checked in the order Windows, macOS, Linux; only one flag is ever set by the
        // constructor.
        if (isWindows)
            return "Windows";
        if (isMacOS)
            return "macOS";
        if (isLinux)
            return "Linux";
        return "Unknown";
    }
}
