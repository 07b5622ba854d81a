using System;
using System.Diagnostics;
using System.Runtime.ExceptionServices;

namespace Priravio.Diagnostics;

/// <summary>
/// An exception made to be thrown: <see cref="Capture{T}"/> gives it the stack trace of the place that makes it (so that it
/// can be logged before it is thrown); <see cref="AssertThrowing"/> asserts that an exception is on its way up, with its trace.
/// </summary>
public static class Exceptions
{
    public static T Capture<T>(T exception) where T : Exception
    {
        return (T)ExceptionDispatchInfo.SetCurrentStackTrace(exception);
    }

    [Conditional("DEBUG")]
    public static void AssertThrowing(this Exception exception, bool asyncCatchAndHandle = true)
    {
        Assertion.Debug(asyncCatchAndHandle || exception.StackTrace != null, "the exception has no stack trace: " + exception.Message);
    }
}
