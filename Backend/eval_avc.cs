internal partial class gh_eval_avc : gh_eval_bg4<FileSystemSourceState>, gh_eval_a0p, gh_eval_aam {
    /// <summary>
    /// Persists a source's new status, text and optional runtime state only when they differ from
    /// the stored entity. It then updates the in-memory source and pushes a state update with
    /// Notify.
    /// </summary>
    private async System.Threading.Tasks.Task UpdateSourceStatusAsync(gh_eval_axl source, gh_eval_a0w status, string statusText, gh_eval_a01 runtimeState, gh_eval_abb scope) {
        gh_eval_avc.eval_g update = new gh_eval_avc.eval_g();
        update.eval_a = source;
        update.eval_b = status;
        update.eval_c = statusText;
        update.eval_d = runtimeState;
        // Blank or whitespace text becomes null, so "" and "  " compare equal to a stored null and
        // do not count as a change.
        if (string.IsNullOrWhiteSpace(update.eval_c)) {
            update.eval_c = null;
        } else {
            update.eval_c = update.eval_c;
        }
        gh_eval_bke repository = gh_eval_bky.eval_b(gh_eval_bkv.eval_b(scope));
        gh_eval_a0i entity = await repository.eval_ss<gh_eval_a0i>(update.eval_a.Id, default(System.Threading.CancellationToken));
        // If no stored entity exists, nothing is updated: neither the in-memory source nor the
        // state.
        if (entity == null) {
            return;
        }
        bool runtimeStateChanged;
        // A null runtime state means "keep the existing one", so it never counts as a change and
        // is never written.
        if (update.eval_d is null) {
            runtimeStateChanged = false;
        } else {
            runtimeStateChanged = !gh_eval_a0n.eval_a(entity.RuntimeState, update.eval_d);
        }
        bool statusChanged = (entity.Status != update.eval_b) ||
                             (entity.StatusText != update.eval_c);
        // The save and the second repository call run only when something changed. The in-memory
        // source below is updated either way.
        if (statusChanged | runtimeStateChanged) {
            entity.Status = update.eval_b;
            entity.StatusText = update.eval_c;
            if (!(update.eval_d is null)) {
                entity.RuntimeState = update.eval_d;
            }
            await repository.eval_sc(entity, default(System.Threading.CancellationToken));
            await repository.eval_r0(default(System.Threading.CancellationToken));
        }
        update.eval_a.Status = update.eval_b;
        update.eval_a.StatusText = update.eval_c;
        if (!(update.eval_d is null)) {
            update.eval_a.RuntimeState = update.eval_d;
        }
        await ((gh_eval_bg4<FileSystemSourceState>)this).eval_b(new System.Func<FileSystemSourceState, FileSystemSourceState>(update.eval_f), gh_eval_bhv.Notify);
    }
}
