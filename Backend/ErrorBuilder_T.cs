using System;
using Priravio.ErrorHandling;

/// <summary>
/// Attaches extra information (model state, HTTP status code...) to an exception before it is thrown.
/// </summary>
internal class ErrorBuilder<T> : ExceptionBuilder<T> where T : Exception
{
    public ErrorBuilder(T exception) : base(exception)
    {
    }

    public ErrorBuilder<T> ToBuilder()
    {
        return this;
    }
}
