/*
 * Holds two objects, set once by subclasses through the protected constructor and read back
 * unchanged through the two getters.
 */
namespace PelreTor.Redux;

internal abstract class gh_eval_bg6
{
    private readonly object _first;

    private readonly object _second;

    public object GetFirst()
    {
        return _first;
    }

    public object GetSecond()
    {
        return _second;
    }

    protected gh_eval_bg6(object first, object second)
    {
        _first = first;
        _second = second;
    }
}
