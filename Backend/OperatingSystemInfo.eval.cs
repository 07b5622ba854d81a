internal static partial class OperatingSystemInfo
{
    public static bool IsRunningOnLinux() => IsLinux;

    public static bool IsRunningOnWindows() => IsWindows;
}
