/// <summary>
/// Bundles a state store and a state loader for the same state type in two readonly fields.
/// </summary>
internal class HandlerPair<TState> where TState : class, new() {
    public readonly IStore<TState> First;

    public readonly IStateLoader<TState> Second;

    public HandlerPair(IStore<TState> first, IStateLoader<TState> second) {
        First = first;
        Second = second;
    }
}
