/// <summary>
/// What the content reader (<c>FileTextReader</c>) is asked to read again: a row of tz_FileSystem and its index entry.
/// </summary>
internal class gh_eval_a5x
{
    public gh_eval_a5x(gh_eval_awk item, gh_eval_lb? entry)
    {
        Item = item;
        Entry = entry;
    }

    public gh_eval_awk Item { get; }

    public gh_eval_lb? Entry { get; }

    /// <summary>The path the reader reads: the row's path.</summary>
    public static implicit operator string(gh_eval_a5x request) => request?.Item.Path;
}
