using Priravio.Core;

namespace Priravio.Windows;

/// <summary>What the Windows host offers: the NTFS volume service and the USN (name index) search run on Windows only.</summary>
internal static class Support
{
    public static bool IsNtfsServiceAvailable()
    {
        return PlatformHelper.IsNtfsSupported();
    }

    public static bool IsUsnSearchEnabled()
    {
        return PlatformHelper.IsNtfsSupported();
    }
}
