using System;
using System.Runtime.InteropServices;

#nullable enable
internal static class eval_ake
{
    public static TException? FindInner<TException>(Exception exception) where TException : Exception
    {
        return (TException?)FindInner(exception, exc => exc is TException);
    }

    public static Exception? FindInner(this Exception exception, Predicate<Exception> predicate)
    {
        if (predicate(exception))
        {
            return exception;
        }

        Exception? inner = exception.InnerException;
        if (inner != null && !ReferenceEquals(inner, exception) && predicate(inner))
        {
            return inner;
        }

        for (Exception? current = exception.InnerException; current != null; current = current.InnerException)
        {
            // Stop when the chain leads back to the starting exception.
            if (ReferenceEquals(current, exception))
            {
                return null;
            }

            if (predicate(current))
            {
                return current;
            }
        }

        return null;
    }

    public static bool ContainsInner(this Exception exception, Predicate<Exception> predicate)
    {
        return FindInner(exception, predicate) is not null;
    }

    /// <summary>
    /// Determines whether the exception is one that we cannot or should not handle.
    /// </summary>
    /// <remarks>
    /// OutOfMemoryException, SecurityException and SEHException are treated as critical.
    /// </remarks>
    public static bool IsCritical(this Exception exception)
    {
        switch (exception)
        {
            case OutOfMemoryException:
            case System.Security.SecurityException:
            case SEHException:
            {
                return true;
            }
            default:
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Get the message of the exception. Wrapping exceptions are unwrapped first,
    /// so the message of the relevant inner exception is returned.
    /// </summary>
    public static string? GetMessage(Exception? exception)
    {
        if (exception == null)
        {
            return null;
        }

        exception = Unwrap(exception);
        return exception.Message;
    }

    /// <summary>
    /// Handles unwrapping of exceptions.
    /// </summary>
    /// <remarks>
    /// TargetInvocationExceptions and AggregateExceptions only have the inner exception relevant to outside code.
    /// They should always be unwrapped before being exposed or processed.
    /// </remarks>
    public static Exception Unwrap(Exception exception)
    {
        if (exception is System.Reflection.TargetInvocationException targetInvocation)
        {
            if (targetInvocation.InnerException == null)
            {
                return targetInvocation;
            }

            return Unwrap(targetInvocation.InnerException);
        }

        if (exception is AggregateException aggregate)
        {
            if (aggregate.InnerExceptions == null)
            {
                return aggregate;
            }

            if (aggregate.InnerExceptions.Count != 1)
            {
                return aggregate;
            }

            return Unwrap(aggregate.InnerExceptions[0]);
        }

        return exception;
    }
}
