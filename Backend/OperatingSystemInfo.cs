/*
 * Works out the host operating system once, in the static constructor, from file-system and
 * environment markers. It sets exactly one of three flags, which the Is* properties,
 * OperatingSystemName and GetExecutableName read. It then fills Platform separately from
 * RuntimeInformation. Either check can throw PlatformNotSupportedException, which surfaces as a
 * TypeInitializationException on first use of the class.
 */
using System.Runtime.InteropServices;

internal static partial class OperatingSystemInfo
{
    private static OSPlatform _platform;
    private static bool _isWindows;
    private static bool _isLinux;
    private static bool _isMacOS;

    static OperatingSystemInfo()
    {
        string windir = Environment.GetEnvironmentVariable("windir");
        // Windows is assumed only when windir is non-empty, holds a backslash and names an
        // existing directory.
        if (string.IsNullOrEmpty(windir) == false && windir.Contains("\\") && Directory.Exists(windir))
        {
            _isWindows = true;
        }
        else if (File.Exists("/proc/sys/kernel/ostype"))
        {
            // Non-Linux ostype content throws, carrying that text as the message.
            string osType = File.ReadAllText("/proc/sys/kernel/ostype");
            if (osType.StartsWith("Linux", StringComparison.OrdinalIgnoreCase))
            {
                _isLinux = true;
            }
            else
            {
                throw new PlatformNotSupportedException(osType);
            }
        }
        else if (File.Exists("/System/Library/CoreServices/SystemVersion.plist"))
        {
            _isMacOS = true;
        }
        else
        {
            throw new PlatformNotSupportedException();
        }

        // Platform is chosen independently of the flags above, so the two results can disagree.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) == true)
        {
            _platform = OSPlatform.Windows;
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX) == true)
        {
            _platform = OSPlatform.OSX;
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) == true)
        {
            _platform = OSPlatform.Linux;
        }
        else
        {
            throw new PlatformNotSupportedException();
        }
    }

    public static string OperatingSystemName
    {
        get
        {
            if (IsWindows == true)
            {
                return "Windows";
            }
            else if (IsMacOS == true)
            {
                return "macOS";
            }
            else if (IsLinux == true)
            {
                return "Linux";
            }
            else
            {
                return "Unknown";
            }
        }
    }

    /// <summary>
    /// For example, "tool" becomes "tool.exe" on Windows and stays "tool" elsewhere.
    /// </summary>
    public static string GetExecutableName(string name) => $"{name}" + (IsWindows ? ".exe" : "");

    public static bool IsWindows => _isWindows;

    public static bool IsLinux => _isLinux;

    public static bool IsMacOS => _isMacOS;

    public static bool IsUnix => _isLinux || _isMacOS;

    public static OSPlatform Platform
    {
        get => _platform;
        // Setting this changes only Platform; the Is* flags keep their detected values.
        set => _platform = value;
    }
}
