using Priravio;

internal class StateChange<TState> {
    public StateChange(ActionType source, object action, TState state, TState previousState) {
        Source = source;
        Action = action;
        State = state;
        PreviousState = previousState;
    }

    public StateChange(DispatchState<TState> context) {
        Source = context.eval_d;
        Action = context.eval_b;
        State = context.eval_f;
        PreviousState = context.eval_i.a;
    }

    public object Action { get; init; }

    public ActionType Source { get; init; }

    public TState State { get; init; }

    public TState PreviousState { get; init; }
}
