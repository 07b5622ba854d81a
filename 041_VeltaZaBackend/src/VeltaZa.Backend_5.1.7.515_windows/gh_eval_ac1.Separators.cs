/// <summary>
/// 路径与目录操作: the path separators.
/// </summary>
internal static partial class gh_eval_ac1
{
    /// <summary>Whether <paramref name="c"/> separates the segments of a path.</summary>
    public static bool eval_a(char c) => c == '/' || c == '\\';
}
