/*
 * Carries an operation's source, message, exception and detail as settable properties.
 */
using System;

internal class OperationOutcome
{
    public string Source { get; set; }

    public string Message { get; set; }

    public Exception Exception { get; set; }

    public string Detail { get; set; }
}
