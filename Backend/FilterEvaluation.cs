/// <summary>
/// How one filter rule judges an entry (<c>FilterEvaluation</c>).
/// </summary>
internal enum FilterEvaluation
{
    /// <summary>The rule cannot tell (e.g. a size rule for an entry without a size).</summary>
    a = 0,

    /// <summary>The rule matches the entry.</summary>
    b = 1,

    /// <summary>The rule does not match the entry.</summary>
    c = 2,
}
