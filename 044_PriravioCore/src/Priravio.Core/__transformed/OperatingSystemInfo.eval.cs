internal static partial class OperatingSystemInfo
{
    public static bool eval_c() => IsLinux;

    public static bool eval_e() => IsWindows;
}
