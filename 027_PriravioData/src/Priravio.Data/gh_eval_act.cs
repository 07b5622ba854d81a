internal static class WhereItemExtensions
{
    /// <summary>
    /// Has this item no where clause
    /// </summary>
    public static bool IsWhereNull(this gh_eval_acr item)
    {
        return item.WhereClause == null;
    }
}
