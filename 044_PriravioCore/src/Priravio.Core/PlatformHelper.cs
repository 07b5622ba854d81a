namespace Priravio.Core;

/// <summary>
/// What the platform offers: StartupModule registers the NTFS services only where NTFS volumes are read (Windows).
/// </summary>
internal static class PlatformHelper
{
    public static bool IsNtfsSupported() => OperatingSystem.IsWindows();
}
