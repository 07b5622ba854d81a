namespace PelreTor.Redux;

internal sealed class gh_eval_bg7 : gh_eval_bg6
{
    private readonly gh_eval_bg9 _detail;

    public new gh_eval_bg9 eval_e()
    {
        return _detail;
    }

    public gh_eval_bg7(object first, object second, gh_eval_bg9 detail)
        : base(first, second)
    {
        _detail = detail;
    }
}
