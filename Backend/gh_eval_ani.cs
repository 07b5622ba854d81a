/// <summary>
/// Adds a string extension that returns its receiver unchanged.
/// </summary>
static class gh_eval_ani
{
    /// <summary>
    /// A null receiver is returned as null, without an exception.
    /// </summary>
    public static string AsIs(this string value)
    {
        return value;
    }
}
