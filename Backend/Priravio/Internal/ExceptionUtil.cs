using System;
using Priravio.Exceptions;

#pragma warning disable 8618

namespace Priravio.Internal;

/// <summary>
///     Exception utility functions
/// </summary>
internal static class ExceptionUtil
{
    /// <summary>
    ///     Evaluates a function that can possibly throw an exception, returning a default value if an exception is thrown
    /// </summary>
    /// <typeparam name="TResult">Return type of function</typeparam>
    /// <param name="supplier">Function that can possibly throw an exception</param>
    /// <returns>Result of function, default value if an exception is thrown</returns>
    public static TResult? Evaluate<TResult>(Func<TResult?> supplier)
    {
        try
        {
            return supplier();
        }catch(Exception)
        {
            return default;
        }
    }

    /// <summary>
    ///     Finds matching exception type in exception and inner exceptions
    /// </summary>
    /// <param name="e">Exception</param>
    /// <typeparam name="TException">Matching exception type</typeparam>
    /// <returns><see cref="Exception"/>, null if not found</returns>
    public static TException? FindMatching<TException>(this Exception e)
        where TException : Exception => e.FindMatching(k => k is TException) as TException;

    /// <summary>
    ///     Finds matching exception in exception and inner exceptions based on predicate
    /// </summary>
    /// <param name="e">Exception</param>
    /// <param name="predicate">Predicate</param>
    /// <returns><see cref="Exception"/>, null if not found</returns>
    public static Exception? FindMatching(this Exception e, Predicate<Exception> predicate)
    {
        if (predicate(e))
            return e;

        var result = e.InnerException;
        while (result != null && result != e)
        {
            if (predicate(result))
                return result;

            result = result.InnerException;
        }
        return null;
    }

    /// <summary>
    ///     Checks if exception or one of its inner exceptions matches the predicate
    /// </summary>
    /// <param name="e"><see cref="Exception"/></param>
    /// <param name="predicate">Predicates for exceptions</param>
    /// <returns>True if the exception or one of its inner exceptions matches the predicate</returns>
    public static bool Has(this Exception e, Predicate<Exception> predicate) => e.FindMatching(predicate) != null;

    /// <summary>
    ///     Checks if exception is critical in nature
    /// </summary>
    /// <param name="e">Exception</param>
    /// <returns>True if Exception is critical</returns>
    /// <remarks>
    ///     These exceptions usually show that the application is not in a healthy state (e.g out of memory, unmanaged
    ///     runtime errors, etc)
    /// </remarks>
    public static bool IsCritical(this Exception e)
    {
        if (e is OutOfMemoryException)
            return true;
        if (e is System.Security.SecurityException)
            return true;

        return e is System.Runtime.InteropServices.SEHException;
    }

    public static string? GetTrueExceptionMessage(Exception? e) => GetBaseExceptionMessage(e);

    /// <summary>
    ///     Gets the message of the true exception of an exception
    /// </summary>
    /// <param name="e">Exception</param>
    /// <returns>Exception message</returns>
    public static string? GetBaseExceptionMessage(Exception? e)
    {
        if (e == null)
            return null;
        
        return GetTrueException(e).Message;
    }

    /// <summary>
    ///     Gets true exception, unwinds <see cref="System.Reflection.TargetInvocationException"/>
    /// </summary>
    /// <param name="exception">Exception</param>
    /// <returns>True exception</returns>
    public static Exception GetTrueException(Exception? exception)
    {
        switch (exception)
        {
            case System.Reflection.TargetInvocationException t when t.InnerException != null:
                return GetTrueException(t.InnerException);
            case AggregateException ae when ae.InnerExceptions.Count == 1:
                return GetTrueException(ae.InnerExceptions[0]);
            default:
                return exception!;
        }
    }
}
