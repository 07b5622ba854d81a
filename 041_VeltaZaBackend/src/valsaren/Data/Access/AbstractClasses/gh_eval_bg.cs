using System;

/// <summary>
/// The database's SQL dialect: LIKE patterns and identifier quoting, and which exceptions mean a timeout, a unique-key
/// violation or a duplicate path.
/// </summary>
internal interface gh_eval_bg
{
    /// <summary>LIKE pattern: contains the value</summary>
    string eval_a7(string value);

    /// <summary>The exception is a command timeout</summary>
    bool eval_a8(Exception exception);

    /// <summary>The exception is a unique-key violation</summary>
    bool eval_a9(Exception exception);

    /// <summary>The exception is a duplicate file-system path</summary>
    bool eval_ba(Exception exception);

    /// <summary>Escapes the LIKE escape character</summary>
    string eval_bb(string value);

    /// <summary>LIKE pattern: the entries under a directory</summary>
    string eval_bc(string value);

    /// <summary>LIKE pattern: contains the directory</summary>
    string eval_bd(string value);

    /// <summary>Escapes the value for a LIKE pattern</summary>
    string eval_be(string value);

    /// <summary>Quotes a table name</summary>
    string eval_bf(string value);

    /// <summary>Quotes a column name</summary>
    string eval_bg(string value);
}
