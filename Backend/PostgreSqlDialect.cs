/// <summary>
/// The SQL dialect (gh_eval_bg) of the program's database, PostgreSQL: 041's MySqlCompatibleDialect with table and column names quoted
/// by double quotes (MySqlCompatibleDialect quotes them with backticks, which PostgreSQL does not take).
/// </summary>
internal class PostgreSqlDialect : MySqlCompatibleDialect, ISqlDialect
{
    string ISqlDialect.QuoteTable(string value) => Quote(value);

    string ISqlDialect.QuoteColumn(string value) => Quote(value);

    private static string Quote(string value) => value.StartsWith('"') ? value : $"\"{value.Replace("\"", "\"\"")}\"";
}
