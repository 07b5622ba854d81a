using System;

internal class MySqlCompatibleDialect : gh_eval_bg
{
    public string eval_a7(string value)
    {
        return "%" + value + "%";
    }

    public bool eval_a8(Exception exception)
    {
        return DatabaseExceptionMatcher.eval_c(exception);
    }

    public bool eval_a9(Exception exception)
    {
        return DatabaseExceptionMatcher.eval_b(exception);
    }

    public bool eval_ba(Exception exception)
    {
        return DatabaseExceptionMatcher.eval_a(exception);
    }

    public string eval_bb(string value)
    {
        return MySqlDialectHelper.eval_g(value);
    }

    public string eval_bc(string value)
    {
        return MySqlDialectHelper.eval_f(value);
    }

    public string eval_bd(string value)
    {
        return MySqlDialectHelper.eval_e(value);
    }

    public string eval_be(string value)
    {
        return MySqlDialectHelper.eval_d(value);
    }

    public string eval_bf(string value)
    {
        return MySqlDialectHelper.eval_b(value);
    }

    public string eval_bg(string value)
    {
        return MySqlDialectHelper.eval_a(value);
    }
}
