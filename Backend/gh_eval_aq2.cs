/*
 * Extension helpers over indexing settings: two threshold checks on IndexingOptions and three
 * plain accessors. The checks return false when settings or its IndexingOptions is null.
 */
using gh_eval_a0i = gh_eval_ayz.gh_eval_abd.gh_eval_a0i;

using gh_eval_axl = gh_eval_ayz.gh_eval_abd.gh_eval_axl;

using gh_eval_ja = gh_eval_ayz.gh_eval_a87.gh_eval_ja;

using gh_eval_jb = gh_eval_ayz.gh_eval_a87.gh_eval_jb;




using System.Runtime.CompilerServices;



internal static class IndexingOptionsExtensions

{

    [MethodImpl(MethodImplOptions.AggressiveInlining)]

    public static bool HasFullAnalyzeLevel(this gh_eval_axl settings)

    {

        // Compares the enum's underlying integer, so any value of 128 or more passes, e.g. 128
        // gives true and 127 gives false.
        return settings?.IndexingOptions is { } options && (int)options.AnalyzeLevel >= 128;

    }



    [MethodImpl(MethodImplOptions.AggressiveInlining)]

    public static bool PrefersSpace(this gh_eval_axl settings)

    {

        // Same pattern for SpacePrefer with threshold 6: 6 gives true, 5 gives false.
        return settings?.IndexingOptions is { } options && (int)options.SpacePrefer >= 6;

    }



    /// <summary>
    /// Unlike the checks above, these accessors do not guard against null, so a null settings or
    /// source throws NullReferenceException.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]

    public static gh_eval_ja GetLevel(this gh_eval_axl settings) => settings.eval_a;



    [MethodImpl(MethodImplOptions.AggressiveInlining)]

    public static gh_eval_jb GetIndexingOptions(this gh_eval_axl settings) => settings.IndexingOptions;



    [MethodImpl(MethodImplOptions.AggressiveInlining)]

    public static gh_eval_jb GetIndexingOptions(this gh_eval_a0i source) => source.IndexingOptions;

}
