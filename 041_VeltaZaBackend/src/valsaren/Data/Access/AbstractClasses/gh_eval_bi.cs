using System;

internal class gh_eval_bi : gh_eval_bg
{
    public string eval_a7(string value)
    {
        return "%" + value + "%";
    }

    public bool eval_a8(Exception exception)
    {
        return gh_eval_bh.eval_c(exception);
    }

    public bool eval_a9(Exception exception)
    {
        return gh_eval_bh.eval_b(exception);
    }

    public bool eval_ba(Exception exception)
    {
        return gh_eval_bh.eval_a(exception);
    }

    public string eval_bb(string value)
    {
        return gh_eval_bj.eval_g(value);
    }

    public string eval_bc(string value)
    {
        return gh_eval_bj.eval_f(value);
    }

    public string eval_bd(string value)
    {
        return gh_eval_bj.eval_e(value);
    }

    public string eval_be(string value)
    {
        return gh_eval_bj.eval_d(value);
    }

    public string eval_bf(string value)
    {
        return gh_eval_bj.eval_b(value);
    }

    public string eval_bg(string value)
    {
        return gh_eval_bj.eval_a(value);
    }
}
