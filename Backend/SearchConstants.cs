/// <summary>
/// Constants of the database search (SqlPatternHelper).
/// </summary>
internal static class SearchConstants
{
    /// <summary>
    /// The escape character of LIKE patterns (PostgreSQL's default).
    /// </summary>
    public const char LikeEscapeChar = '\\';
}
