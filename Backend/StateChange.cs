/*
 * Records one dispatched action, its source kind, and the state before and after it.
 */
using Priravio;

internal class StateChange<TState> {
    public StateChange(ActionType source, object action, TState state, TState previousState) {
        Source = source;
        Action = action;
        State = state;
        PreviousState = previousState;
    }

    /// <summary>
    /// The prior state is read from the context's previous snapshot, so a null snapshot throws
    /// here.
    /// </summary>
    public StateChange(DispatchState<TState> context) {
        Source = context.ActionType;
        Action = context.Action;
        State = context.NewState;
        PreviousState = context.PreviousSnapshot.State;
    }

    public object Action { get; init; }

    public ActionType Source { get; init; }

    public TState State { get; init; }

    public TState PreviousState { get; init; }
}
