/// <summary>
/// One filter rule applied to one entry (<c>FilterContext</c>): the entry <see cref="Entry"/> and the rule's parsed value
/// <see cref="Value"/> (a word, a regex, a path prefix, a size range).
/// </summary>
internal readonly struct FilterContext
{
    public readonly FilterEntry Entry;

    public readonly object Value;

    public FilterContext(FilterEntry entry, VeltaZa.Backend.FileSystem.Eval.FilterDefinition filter)
    {
        Entry = entry;
        Value = filter.DefaultValue;
    }
}
