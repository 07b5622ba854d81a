using System;

/// <summary>
/// The database's SQL dialect: LIKE patterns and identifier quoting, and which exceptions mean a timeout, a unique-key
/// violation or a duplicate path.
/// </summary>
internal interface ISqlDialect
{
    /// <summary>LIKE pattern: contains the value</summary>
    string ContainsPattern(string value);

    /// <summary>The exception is a command timeout</summary>
    bool IsTimeout(Exception exception);

    /// <summary>The exception is a unique-key violation</summary>
    bool IsUniqueViolation(Exception exception);

    /// <summary>The exception is a duplicate file-system path</summary>
    bool IsDuplicatePath(Exception exception);

    /// <summary>Escapes the LIKE escape character</summary>
    string EscapeLikeEscapeChar(string value);

    /// <summary>LIKE pattern: the entries under a directory</summary>
    string UnderDirectoryPattern(string value);

    /// <summary>LIKE pattern: contains the directory</summary>
    string ContainsDirectoryPattern(string value);

    /// <summary>Escapes the value for a LIKE pattern</summary>
    string EscapeLikeValue(string value);

    /// <summary>Quotes a table name</summary>
    string QuoteTable(string value);

    /// <summary>Quotes a column name</summary>
    string QuoteColumn(string value);
}
