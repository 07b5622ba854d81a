using Priravio;

namespace PelreTor.Redux;

internal class gh_eval_bhg<TFirst, TSecond> where TFirst : class, new() where TSecond : class, new()
{
    private readonly gh_eval_bhz<TFirst> _firstPart;

    private readonly gh_eval_bhx<TSecond> _secondPart;

    public gh_eval_bhg(gh_eval_bhz<TFirst> firstPart, gh_eval_bhx<TSecond> secondPart)
    {
        _firstPart = firstPart;
        _secondPart = secondPart;
    }

    public gh_eval_bhh<TFirst, TSecond, TThird> a<TThird>(ActionType source)
    {
        return new gh_eval_bhh<TFirst, TSecond, TThird>(_firstPart, _secondPart, source);
    }
}
