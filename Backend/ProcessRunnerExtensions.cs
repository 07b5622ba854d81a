/*
 * Treats a runner as stopping when cancellation is requested or its state says so.
 */
#pragma warning disable 1591
internal static class ProcessRunnerExtensions {
    public static bool IsStopping(this gh_eval_bc1 runner) {
        if (!runner.eval_oi().eval_pf().IsCancellationRequested) {
            return IsStopping(runner.eval_oh());
        }
        return true;
    }

    public static bool IsStopping(this gh_eval_bfy state) {
        // Only raw state values 3, 5 and 6 count as stopping.
        return state == (gh_eval_bfy)3 || state == (gh_eval_bfy)5 || state == (gh_eval_bfy)6;
    }
}
#pragma warning restore 1591
