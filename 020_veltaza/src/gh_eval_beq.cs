internal static class OptionFlagsExtensions
{
    public static bool HasAnyRelevantFlag(this gh_eval_bep A_0)
    {
        return A_0.HasFlag(gh_eval_bep.eval_b) || A_0.HasFlag(gh_eval_bep.eval_c);
    }
}
