using VeltaZa.Backend.FileSystem;

/// <summary>
/// Gives a file of a source its indexing properties (<c>gh_eval_av9</c>).
/// </summary>
internal static class gh_eval_awa
{
    public static gh_eval_av9 eval_a(FileSystemSource source, gh_eval_awk item) => new gh_eval_av9(source);
}
