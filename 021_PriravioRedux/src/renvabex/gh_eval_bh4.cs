using Priravio;

internal class gh_eval_bh4
{
    public static ActionType eval_a;

    static gh_eval_bh4()
    {
        eval_a = new ActionType(typeof(StateUpdate));
    }
}
