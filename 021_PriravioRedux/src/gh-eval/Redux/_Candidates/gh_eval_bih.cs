internal class StateChange<TState> {
    public StateChange(gh_eval_bgw source, object action, TState state, TState previousState) {
        Source = source;
        Action = action;
        State = state;
        PreviousState = previousState;
    }

    public StateChange(gh_eval_bhr<TState> context) {
        Source = context.eval_d;
        Action = context.eval_b;
        State = context.eval_i.State;
        PreviousState = context.eval_f;
    }

    public object Action { get; init; }

    public gh_eval_bgw Source { get; init; }

    public TState State { get; init; }

    public TState PreviousState { get; init; }
}
