using System;

internal class MySqlCompatibleDialect : gh_eval_bg
{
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
        return DatabaseExceptionMatcher.eval_b(exception);
    }

    public bool IsDuplicatePath(Exception exception)
    {
        return DatabaseExceptionMatcher.eval_a(exception);
    }

    public string EscapeLikeEscapeChar(string value)
    {
        return MySqlDialectHelper.eval_g(value);
    }

    public string UnderDirectoryPattern(string value)
    {
        return MySqlDialectHelper.eval_f(value);
    }

    public string ContainsDirectoryPattern(string value)
    {
        return MySqlDialectHelper.eval_e(value);
    }

    public string EscapeLikeValue(string value)
    {
        return MySqlDialectHelper.eval_d(value);
    }

    public string QuoteTable(string value)
    {
        return MySqlDialectHelper.eval_b(value);
    }

    public string QuoteColumn(string value)
    {
        return MySqlDialectHelper.eval_a(value);
    }
}
