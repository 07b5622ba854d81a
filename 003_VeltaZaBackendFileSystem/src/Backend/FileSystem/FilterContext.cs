/// <summary>
/// One filter rule applied to one entry (<c>FilterContext</c>): the entry <see cref="c"/> and the rule's parsed value
/// <see cref="Value"/> (a word, a regex, a path prefix, a size range).
/// </summary>
internal readonly struct FilterContext
{
    public readonly FilterEntry c;

    public readonly object Value;

    public FilterContext(FilterEntry entry, VeltaZa.Backend.FileSystem.Eval.FilterDefinition filter)
    {
        c = entry;
        Value = filter.DefaultValue;
    }
}
