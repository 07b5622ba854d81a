/*
 * Runs a delegate over each element of a sequence, one element at a time, with each call in its
 * own try/catch so that one failing element does not stop the rest. The overloads differ only in
 * the delegate's shape, in the fixed arguments they pass along, and in whether results are
 * discarded, gathered or flattened. Every catch hands off to HandleException. That method logs
 * non-critical exceptions and swallows them, so the loop goes on. It rethrows critical ones, which
 * ends the loop and sends the exception to the caller.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Priravio.Internal;

namespace gh_eval_y6;

/// <summary>
/// Overloads are picked by delegate signature. Those with fixed arguments pass the same argument
/// values to every element's call.
/// </summary>
internal static class EnumerableInvokeExtensions
{
    /// 只调用，忽略结果。
    public static void Invoke<T>(this IEnumerable<T> source, Action<T> action, ILogger logger)
    {
        // Only the delegate call sits inside the try. An exception thrown while enumerating source
        // itself escapes uncaught.
        foreach (T item in source)
        {
            try
            {
                action.Invoke(item);
            }
            catch (Exception exception)
            {
                // typeof(T).Name is the static element type and the fourth argument is the
                // element's runtime type full name, or null for a null element. For example, an
                // IEnumerable<object> holding a string passes Object and System.String.
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 只调用，忽略结果。
    public static void Invoke<T, TArg>(this IEnumerable<T> source, Action<T, TArg> action, TArg argument, ILogger logger)
    {
        foreach (T item in source)
        {
            try
            {
                action.Invoke(item, argument);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 每项变换。
    public static IEnumerable<TResult> Invoke<T, TResult>(this IEnumerable<T> source, Func<T, TResult> func, ILogger logger)
    {
        // Results are collected eagerly, so source is enumerated fully before returning. The list
        // holds only successful results, in source order: for three elements where the second
        // throws a non-critical exception, the list has two entries and one error is logged.
        List<TResult> list = new List<TResult>();
        foreach (T item in source)
        {
            try
            {
                // The result is added only after func returns, so a throwing element contributes
                // nothing, not even a default value.
                TResult result = func.Invoke(item);
                list.Add(result);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
        // If a critical exception is rethrown, this return is never reached and the results
        // gathered so far are lost with the list.
        return list;
    }

    /// 每项用固定参数变换。
    public static IEnumerable<TResult> Invoke<T, TArg, TResult>(this IEnumerable<T> source, Func<T, TArg, TResult> func, TArg argument, ILogger logger)
    {
        List<TResult> list = new List<TResult>();
        foreach (T item in source)
        {
            try
            {
                TResult result = func.Invoke(item, argument);
                list.Add(result);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
        return list;
    }

    /// 每项返回序列，并摊平。
    public static IEnumerable<TResult> Invoke<T, TResult>(this IEnumerable<T> source, Func<T, IEnumerable<TResult>> func, ILogger logger)
    {
        List<TResult> list = new List<TResult>();
        foreach (T item in source)
        {
            try
            {
                IEnumerable<TResult> collection = func.Invoke(item);
                // A null collection makes AddRange throw ArgumentNullException, which is caught
                // and handled like any other failure of this element.
                list.AddRange(collection);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
        return list;
    }

    /// 异步串行执行完成。
    public static async Task InvokeAsync<T>(this IEnumerable<T> source, Func<T, Task> func, ILogger logger)
    {
        // Each task is awaited before the next element's func is invoked. Calls therefore run
        // serially, never concurrently, and a slow element delays all later ones.
        foreach (T item in source)
        {
            try
            {
                // A synchronous throw from func and a faulted returned Task both land in the catch
                // below. A null Task makes the await throw NullReferenceException, which is also
                // caught.
                await func.Invoke(item);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 异步串行执行完成。
    public static async Task InvokeAsync<T, TArg>(this IEnumerable<T> source, Func<T, TArg, Task> func, TArg argument, ILogger logger)
    {
        foreach (T item in source)
        {
            try
            {
                await func.Invoke(item, argument);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 异步串行执行完成。
    public static async Task InvokeAsync<T, TArg1, TArg2>(this IEnumerable<T> source, Func<T, TArg1, TArg2, Task> func, TArg1 argument1, TArg2 argument2, ILogger logger)
    {
        foreach (T item in source)
        {
            try
            {
                await func.Invoke(item, argument1, argument2);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 异步串行执行完成。
    public static async Task InvokeAsync<T, TArg1, TArg2, TArg3>(this IEnumerable<T> source, Func<T, TArg1, TArg2, TArg3, Task> func, TArg1 argument1, TArg2 argument2, TArg3 argument3, ILogger logger)
    {
        foreach (T item in source)
        {
            try
            {
                await func.Invoke(item, argument1, argument2, argument3);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 异步串行执行完成。
    public static async Task InvokeAsync<T, TArg1, TArg2, TArg3, TArg4>(this IEnumerable<T> source, Func<T, TArg1, TArg2, TArg3, TArg4, Task> func, TArg1 argument1, TArg2 argument2, TArg3 argument3, TArg4 argument4, ILogger logger)
    {
        // Fixed arguments are forwarded in order after the element; only the delegate's arity
        // differs from the neighbouring overloads.
        foreach (T item in source)
        {
            try
            {
                await func.Invoke(item, argument1, argument2, argument3, argument4);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 异步串行执行完成。
    public static async Task InvokeAsync<T, TArg1, TArg2, TArg3, TArg4, TArg5>(this IEnumerable<T> source, Func<T, TArg1, TArg2, TArg3, TArg4, TArg5, Task> func, TArg1 argument1, TArg2 argument2, TArg3 argument3, TArg4 argument4, TArg5 argument5, ILogger logger)
    {
        foreach (T item in source)
        {
            try
            {
                await func.Invoke(item, argument1, argument2, argument3, argument4, argument5);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
    }

    /// 异步执行并汇总结果。
    public static async Task<IEnumerable<TResult>> InvokeAsync<T, TResult>(this IEnumerable<T> source, Func<T, Task<TResult>> func, ILogger logger)
    {
        // Each awaited result is appended once its task completes; a failed element adds nothing.
        List<TResult> list = new List<TResult>();
        foreach (T item in source)
        {
            try
            {
                TResult result = await func.Invoke(item);
                list.Add(result);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
        // The returned task completes with the list only after every element has been awaited in
        // turn.
        return list;
    }

    /// 每项调用同一异步协议并汇总结果。
    public static async Task<IEnumerable<TResult>> InvokeAsync<T, TArg, TResult>(this IEnumerable<T> source, Func<T, TArg, Task<TResult>> func, TArg argument, ILogger logger)
    {
        List<TResult> list = new List<TResult>();
        foreach (T item in source)
        {
            try
            {
                TResult result = await func.Invoke(item, argument);
                list.Add(result);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
        return list;
    }

    /// 异步执行并合并序列结果。
    public static async Task<IEnumerable<TResult>> InvokeAsync<T, TResult>(this IEnumerable<T> source, Func<T, Task<IEnumerable<TResult>>> func, ILogger logger)
    {
        List<TResult> list = new List<TResult>();
        foreach (T item in source)
        {
            try
            {
                // An awaited null sequence fails in AddRange below and is handled the same way as
                // a throwing func.
                IEnumerable<TResult> collection = await func.Invoke(item);
                list.AddRange(collection);
            }
            catch (Exception exception)
            {
                HandleException(exception, logger, typeof(T).Name, item?.GetType().FullName);
            }
        }
        return list;
    }

    /// <summary>
    /// Every loop above calls this with the element's runtime type name as methodName. Those loops
    /// continue after any exception that ExceptionUtil.IsCritical does not flag.
    /// </summary>
    public static void HandleException(Exception exception, ILogger logger, string typeName, string methodName)
    {
        if (ShouldLog(exception))
        {
            // In the structured template, Type receives the static element type name, Method the
            // value passed as methodName, and Exception the exception's short type name. The
            // exception object itself is attached to the log entry.
            LoggerExtensions.LogError(logger, exception, "{Type} thrown from {Method} by {Exception}", typeName, methodName, exception.GetType().Name);
        }
        // ShouldLog is the exact complement of this check. So each exception is either logged and
        // swallowed or rethrown without being logged here, never both.
        if (ExceptionUtil.IsCritical(exception))
        {
            throw exception;
        }
    }

    /// <summary>
    /// Kept separate from the critical check so the logging decision has its own entry point; it
    /// currently logs exactly the exceptions that are not critical.
    /// </summary>
    private static bool ShouldLog(Exception exception)
    {
        return !ExceptionUtil.IsCritical(exception);
    }
}
