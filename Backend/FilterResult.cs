/// <summary>
/// What the filter rules decide for an entry (<c>FilterResult</c>).
/// </summary>
internal enum FilterResult
{
    /// <summary>No rule matched.</summary>
    eval_a = 0,

    /// <summary>An include rule matched.</summary>
    eval_b = 1,

    /// <summary>An exclude rule matched: the entry is left out.</summary>
    eval_c = 2,
}
