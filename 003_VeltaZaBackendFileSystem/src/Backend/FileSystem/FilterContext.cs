/// <summary>
/// One filter rule applied to one entry (<c>FilterContext</c>): the entry <see cref="c"/> and the rule's parsed value
/// <see cref="eval_a"/> (a word, a regex, a path prefix, a size range).
/// </summary>
internal readonly struct FilterContext
{
    public readonly FilterEntry c;

    public readonly object eval_a;

    public FilterContext(FilterEntry entry, VeltaZa.Backend.FileSystem.Eval.FilterDefinition filter)
    {
        c = entry;
        eval_a = filter.DefaultValue;
    }
}
