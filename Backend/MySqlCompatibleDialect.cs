/*
 * Implements ISqlDialect for MySQL-style databases. Exception classification goes to
 * DatabaseExceptionMatcher, and LIKE escaping, directory patterns and identifier quoting go to
 * MySqlDialectHelper. Only ContainsPattern is built here.
 */
using System;

internal class MySqlCompatibleDialect : ISqlDialect
{
    /// <summary>
    /// Wraps the value in wildcards without escaping it, so "abc" becomes "%abc%". Callers escape
    /// first if needed.
    /// </summary>
    public string ContainsPattern(string value)
    {
        return "%" + value + "%";
    }

    public bool IsTimeout(Exception exception)
    {
        return DatabaseExceptionMatcher.eval_c(exception);
    }

    public bool IsUniqueViolation(Exception exception)
    {
        return DatabaseExceptionMatcher.IsUniqueKeyViolation(exception);
    }

    public bool IsDuplicatePath(Exception exception)
    {
        return DatabaseExceptionMatcher.IsDuplicatePath(exception);
    }

    /// <summary>
    /// EscapeLikeEscapeChar and EscapeLikeValue currently produce the same output, because both
    /// only double backslashes.
    /// </summary>
    public string EscapeLikeEscapeChar(string value)
    {
        return MySqlDialectHelper.EscapeLikeEscapeCharacter(value);
    }

    public string UnderDirectoryPattern(string value)
    {
        return MySqlDialectHelper.DirectoryEntriesPattern(value);
    }

    public string ContainsDirectoryPattern(string value)
    {
        return MySqlDialectHelper.ContainsDirectoryPattern(value);
    }

    public string EscapeLikeValue(string value)
    {
        return MySqlDialectHelper.EscapeLikeValue(value);
    }

    /// <summary>
    /// A name that already starts with a backquote is returned unchanged.
    /// </summary>
    public string QuoteTable(string value)
    {
        return MySqlDialectHelper.QuoteTableName(value);
    }

    public string QuoteColumn(string value)
    {
        return MySqlDialectHelper.QuoteColumnName(value);
    }
}
