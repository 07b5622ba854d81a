internal static class WhereItemExtensions
{
    /// <summary>
    /// Has this item no where clause
    /// </summary>
    public static bool IsWhereNull(this WhereClauseGroup item)
    {
        return item.WhereClause == null;
    }
}
