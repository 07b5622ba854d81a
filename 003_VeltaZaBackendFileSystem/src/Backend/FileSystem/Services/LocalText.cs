namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>Display text of a task (<c>gh_eval_bfp</c>).</summary>
internal static class LocalText
{
    public static gh_eval_bfp Of(string text) => gh_eval_bfp.eval_a(text);
}
