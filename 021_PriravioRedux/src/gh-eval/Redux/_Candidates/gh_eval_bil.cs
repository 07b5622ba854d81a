using System.Diagnostics;

[DebuggerDisplay("Version = {Version}, State = {State}")]
internal class VersionedState<TState> {
    public readonly TState State;

    public readonly int Version;

    public VersionedState(TState state, int version) {
        State = state;
        Version = version;
    }
}
