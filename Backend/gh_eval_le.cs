/*
 * Holds a pair of gh_eval_bl<gh_eval_pf> values, each read and replaced through its own getter and
 * setter; with nullable checks off, either may be null.
 */
#nullable disable
internal class ValuePair
{
    private gh_eval_bl<gh_eval_pf> first;
    private gh_eval_bl<gh_eval_pf> second;

    /// <summary>
    /// Both values pass through the setters, so construction stores them the same way later updates
    /// do.
    /// </summary>
    public ValuePair(gh_eval_bl<gh_eval_pf> firstValue, gh_eval_bl<gh_eval_pf> secondValue)
    {
        SetFirst(firstValue);
        SetSecond(secondValue);
    }

    public gh_eval_bl<gh_eval_pf> GetFirst()
    {
        return first;
    }

    public void SetFirst(gh_eval_bl<gh_eval_pf> value)
    {
        first = value;
    }

    public gh_eval_bl<gh_eval_pf> GetSecond()
    {
        return second;
    }

    public void SetSecond(gh_eval_bl<gh_eval_pf> value)
    {
        second = value;
    }
}
