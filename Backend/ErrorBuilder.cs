using System;
using Priravio.ErrorHandling;

/// <summary>
/// Starts an <see cref="ErrorBuilder{T}"/> for an exception.
/// </summary>
internal static class ErrorBuilder
{
    public static ErrorBuilder<T> Create<T>(T exception, bool searchInner) where T : Exception
    {
        return new ErrorBuilder<T>(exception);
    }
}
