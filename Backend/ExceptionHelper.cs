using System;

/// <summary>
/// Looks through an exception and its inner exceptions.
/// </summary>
internal static class ExceptionHelper
{
    /// <summary>
    /// The first exception of the chain (the exception, then its inner exceptions, the inner exceptions of an
    /// AggregateException included) that matches, or null.
    /// </summary>
    public static Exception FindInChain(Exception exception, Func<Exception, bool> predicate)
    {
        if (exception == null)
        {
            return null;
        }
        if (predicate(exception))
        {
            return exception;
        }
        if (exception is AggregateException aggregate)
        {
            foreach (var inner in aggregate.InnerExceptions)
            {
                var found = FindInChain(inner, predicate);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
        return FindInChain(exception.InnerException, predicate);
    }
}
