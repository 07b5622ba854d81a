internal static partial class gh_eval_v2
{
    public static bool eval_c() => IsLinux;

    public static bool eval_e() => IsWindows;
}
