using Priravio;

internal class StateUpdateActionType
{
    public static ActionType eval_a;

    static StateUpdateActionType()
    {
        eval_a = new ActionType(typeof(StateUpdate));
    }
}
