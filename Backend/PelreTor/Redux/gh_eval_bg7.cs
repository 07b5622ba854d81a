/*
 * Adds an IStateDifferenceDetail to the base pair: the constructor passes both objects to the base
 * and keeps the detail for GetDetail.
 */
namespace PelreTor.Redux;

internal sealed class gh_eval_bg7 : gh_eval_bg6
{
    private readonly IStateDifferenceDetail _detail;

    public new IStateDifferenceDetail GetDetail()
    {
        return _detail;
    }

    public gh_eval_bg7(object first, object second, IStateDifferenceDetail detail)
        : base(first, second)
    {
        _detail = detail;
    }
}
