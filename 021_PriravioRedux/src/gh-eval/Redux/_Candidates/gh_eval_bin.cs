using System;

internal class StoreException : Exception {
    private readonly gh_eval_bg1 context;

    public StoreException(gh_eval_bg1 context, string message, Exception innerException = null) : base(message, innerException) {
        this.context = context;
    }
}
