using System.Diagnostics;

[DebuggerDisplay("Version = {Version}, State = {State}")]
internal class gh_eval_bil<TState> {
    public readonly TState a;

    public readonly int eval_b;

    public gh_eval_bil(TState state, int version) {
        a = state;
        eval_b = version;
    }
}
