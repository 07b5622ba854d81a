using System;
using System.Diagnostics;

internal class EvaluationResult
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private gh_eval_bgg status;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Exception exception;

    public EvaluationResult(gh_eval_bgg status)
    {
        Status = status;
    }

    public EvaluationResult(Exception exception)
    {
        Status = gh_eval_bgg.eval_c;
        Exception = exception;
    }

    public gh_eval_bgg Status
    {
        get => status;
        set => status = value;
    }

    public Exception Exception
    {
        get => exception;
        set => exception = value;
    }
}
