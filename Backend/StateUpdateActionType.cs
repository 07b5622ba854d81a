/*
 * Caches one shared ActionType built from the StateUpdate type.
 */
using Priravio;

internal class StateUpdateActionType
{
    public static ActionType Value;

    static StateUpdateActionType()
    {
        Value = new ActionType(typeof(StateUpdate));
    }
}
