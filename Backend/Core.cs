/*
 * Holds an evaluation's outcome as a status plus an optional exception, with the backing fields
 * hidden from the debugger.
 */
using System;
using System.Diagnostics;

internal class EvaluationResult
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EvaluationStatus status;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Exception exception;

    public EvaluationResult(EvaluationStatus status)
    {
        Status = status;
    }

    /// <summary>
    /// Always pairs the given exception with status eval_c, while the status-only constructor
    /// leaves Exception null.
    /// </summary>
    public EvaluationResult(Exception exception)
    {
        Status = EvaluationStatus.eval_c;
        Exception = exception;
    }

    public EvaluationStatus Status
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
