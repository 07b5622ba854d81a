/// <summary>
/// True when either eval_b or eval_c is set.
/// </summary>
internal static class OptionFlagsExtensions
{
    public static bool HasAnyRelevantFlag(this OptionFlags A_0)
    {
        return A_0.HasFlag(OptionFlags.eval_b) || A_0.HasFlag(OptionFlags.eval_c);
    }
}
