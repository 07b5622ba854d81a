/*
 * Extends gh_eval_bg6 with a boolean that is fixed at construction and returned by eval_e.
 */
namespace PelreTor.Redux;

internal sealed class gh_eval_bg8 : gh_eval_bg6
{
    private readonly bool _flag;

    public new bool eval_e()
    {
        return _flag;
    }

    public gh_eval_bg8(object first, object second, bool flag)
        : base(first, second)
    {
        _flag = flag;
    }
}
