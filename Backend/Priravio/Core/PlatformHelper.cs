namespace Priravio.Core;

/// <summary>
/// What the platform offers: StartupModule registers the NTFS services only where NTFS volumes are read (Windows); volume
/// names are drive letters (C:\) on Windows.
/// </summary>
internal static class PlatformHelper
{
    public static bool IsNtfsSupported() => OperatingSystem.IsWindows();

    public static bool IsWindows() => OperatingSystem.IsWindows();
}
