using System.Diagnostics;

[DebuggerDisplay("Version = {Version}, State = {State}")]
internal class StateSnapshot<TState> {
    public readonly TState a;

    public readonly int Version;

    public StateSnapshot(TState state, int version) {
        a = state;
        Version = version;
    }
}
