/*
 * Ties a state value to a version number, both readonly and shown together in the debugger.
 */
using System.Diagnostics;

[DebuggerDisplay("Version = {Version}, State = {State}")]
internal class StateSnapshot<TState> {
    public readonly TState State;

    public readonly int Version;

    public StateSnapshot(TState state, int version) {
        State = state;
        Version = version;
    }
}
