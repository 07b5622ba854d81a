/*
 * Builds MySQL LIKE patterns and backquoted identifiers. LIKE values are escaped by doubling
 * backslashes.
 */
using VeltaZa.Backend.FileSystem;

internal class MySqlDialectHelper
{
    public static string EscapeLikeEscapeCharacter(string value)
    {
        return value.Replace("\\", "\\\\");
    }

    /// <summary>
    /// The value first gets FileSystemInfoReader.asz appended unless it already ends with it. It is
    /// then escaped, and a trailing wildcard is added so the pattern matches every path beneath
    /// that directory.
    /// </summary>
    public static string DirectoryEntriesPattern(string value)
    {
        return EscapeLikeValue(FilePathHelper.EnsureEndsWith(value, FileSystemInfoReader.asz)) + "%";
    }

    public static string ContainsDirectoryPattern(string value)
    {
        return "%" + EscapeLikeValue(FilePathHelper.EnsureEndsWith(value, FileSystemInfoReader.asz)) + "%";
    }

    public static string EscapeLikeValue(string value)
    {
        return value.Replace("\\", "\\\\");
    }

    /// <summary>
    /// Only the first character is checked, so a name with an opening backquote counts as quoted
    /// whether or not it has a closing one.
    /// </summary>
    public static bool IsQuoted(string value)
    {
        return value.StartsWith('`');
    }

    public static string QuoteTableName(string value)
    {
        if (IsQuoted(value))
        {
            return value;
        }

        // Embedded backquotes are doubled, so my`tab becomes `my``tab`.
        return $"`{value.Replace("`", "``")}`";
    }

    public static string QuoteColumnName(string value)
    {
        if (IsQuoted(value))
        {
            return value;
        }

        return $"`{value.Replace("`", "``")}`";
    }
}
