internal class HandlerPair<TState> where TState : class, new() {
    public readonly gh_eval_bhz<TState> First;

    public readonly gh_eval_bh0<TState> Second;

    public HandlerPair(gh_eval_bhz<TState> first, gh_eval_bh0<TState> second) {
        First = first;
        Second = second;
    }
}
