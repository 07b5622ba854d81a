/*
 * Static helpers for task-based async code: completing TaskCompletionSource instances on a
 * thread-pool thread, detecting cancellation, combining cancellation tokens, racing tasks against
 * timeouts or a predicate, copying one task's outcome into a completion source, and chaining
 * continuations under TaskContinuationOptions. The ValueTask timeout overloads go through the
 * private AsTask adapters. The synchronous ContinueWith overloads return a cold Task that a
 * continuation on the antecedent starts later. The async ContinueWith overloads await the
 * antecedent and then call the delegate.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Priravio.Core.Internal
{
    static class NonStandardExtensions
    {
        /// <summary>
        /// Completes the source inside Task.Run, so continuations that run synchronously on the
        /// source's task do not run on the caller's stack. The returned task ends once SetException
        /// returns, and it faults if the source was already completed, because SetException throws
        /// then.
        /// </summary>
        public static Task WithAsync(this TaskCompletionSource @this, Exception e) =>
            System.Threading.Tasks.Task.Run(() =>
            {
                @this.SetException(e);
            });


        /// <summary>
        /// Generic twin of the overload above.
        /// </summary>
        public static Task WithAsync<T>(this TaskCompletionSource<T> @this, Exception e) =>
            System.Threading.Tasks.Task.Run(() =>
            {
                @this.SetException(e);
            });


        /// <summary>
        /// Sets a result-less completion from a thread-pool thread, in the same way as the
        /// exception overloads.
        /// </summary>
        public static Task WithAsync(this TaskCompletionSource @this) =>
            System.Threading.Tasks.Task.Run(() =>
            {
                @this.SetResult();
            });


        /// <summary>
        /// Sets the result from a thread-pool thread, so the caller does not run continuations
        /// inline.
        /// </summary>
        public static Task WithAsync<T>(this TaskCompletionSource<T> @this, T result) =>
            System.Threading.Tasks.Task.Run(() =>
            {
                @this.SetResult(result);
            });


        /// <summary>
        /// True when the task was canceled outright, or faulted with an OperationCanceledException
        /// as the first inner exception of its AggregateException. A task that is still running or
        /// succeeded has a null Exception, so it yields false.
        /// </summary>
        public static bool WasCanceled(this Task @this)
        {
            if (@this.IsCanceled)
            {
                return true;
            }
            var exception = @this.Exception;
            if (null == exception)
            {
                return false;
            }
            return exception.InnerException is OperationCanceledException;
        }


        /// <summary>
        /// Links to no other token: it returns a new source that cancels itself once the span
        /// elapses. The caller owns the source.
        /// </summary>
        public static CancellationTokenSource CreateLinkedTokenSource(TimeSpan after)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            cancellationTokenSource.CancelAfter(after);
            return cancellationTokenSource;
        }


        /// <summary>
        /// The returned source is canceled when either token is canceled; it is already canceled if
        /// a or b was canceled before the call, because Register then runs the callback at once.
        /// The loop checks IsCancellationRequested first, so a second token firing later does
        /// nothing.
        /// </summary>
        public static CancellationTokenSource CreateLinkedTokenSource(CancellationToken a,
            CancellationToken b)
        {
            var tokenSource = new CancellationTokenSource();
            a.Register(() =>
            {
                while (false == tokenSource.IsCancellationRequested)
                {
                    tokenSource.Cancel();
                }
            });
            b.Register(() =>
            {
                while (false == tokenSource.IsCancellationRequested)
                {
                    tokenSource.Cancel();
                }
            });
            return tokenSource;
        }


        /// <summary>
        /// One-way link: canceling token cancels this source, but canceling this source leaves
        /// token untouched.
        /// </summary>
        public static void LinkedTokenSouceWith(this CancellationTokenSource @this, CancellationToken token)
        {
            token.Register(() =>
            {
                while (false == @this.IsCancellationRequested)
                {
                    @this.Cancel();
                }
            });
        }


        /// <summary>
        /// Returns the first finished task the qualifier accepts, or null when every task finished
        /// without being accepted. Each round races the remaining tasks, tests the winner and
        /// recurses without it. Example: A, B and C; A finishes first and is rejected; the next
        /// round races B and C, C wins, is accepted and is returned. Faulted tasks reach the
        /// qualifier too, because Task.WhenAny does not throw for them.
        /// </summary>
        public static async Task<Task<T>> WhenAny<T>(Predicate<Task<T>> qualifier, params Task<T>[] tasks)
        {
            if (tasks.Length == 0)
            {
                throw new ArgumentException("should not be empty", nameof(tasks));
            }
            var task = await Task.WhenAny(tasks);
            if (qualifier(task))
            {
                return task;
            }
            // Removes by reference, so every copy of a task listed twice leaves together.
            var remainingTasks = tasks.Where(t => t != task).ToArray();
            if (remainingTasks.Length == 0)
            {
                return null;
            }
            return await WhenAny(qualifier, remainingTasks);
        }


        /// <summary>
        /// True when the timeout elapsed first; false when the task finished first or was already
        /// complete. The task is not canceled after a timeout, and its fault is not rethrown here.
        /// </summary>
        public static async Task<bool> WithTimeout(Task @this, TimeSpan timeout)
        {
            if (@this.IsCompleted)
            {
                return false;
            }
            var delayTask = Task.Delay(timeout);
            var completeTask = await Task.WhenAny(@this, delayTask);
            return completeTask == delayTask;
        }


        public static async Task<bool> WithTimeout(ValueTask @this, TimeSpan timeout)
        {
            // A ValueTask may be awaited only once, and AsTask consumes it here, so the caller
            // must not await it again.
            if (@this.IsCompleted)
            {
                return false;
            }
            var delayTask = Task.Delay(timeout);
            var completeTask = await Task.WhenAny(AsTask(@this), delayTask);
            return completeTask == delayTask;
        }



        /// <summary>
        /// Same rule as the non-generic ValueTask overload; the result value is discarded.
        /// </summary>
        public static async Task<bool> WithTimeout<T>(ValueTask<T> @this, TimeSpan timeout)
        {
            if (@this.IsCompleted)
            {
                return false;
            }
            var delayTask = Task.Delay(timeout);
            var completeTask = await Task.WhenAny(AsTask(@this), delayTask);
            return completeTask == delayTask;
        }



        public static async Task<bool> WithTimeout<T>(Task<T> @this, CancellationToken cancellationToken)
        {
            if (@this.IsCompleted)
            {
                return false;
            }
            var r = await Task.WhenAny(@this, Task.Delay(System.Threading.Timeout.InfiniteTimeSpan, cancellationToken));
            return r != @this;
        }


        /// <summary>
        /// Turns a ValueTask into a Task for Task.WhenAny; awaiting it carries its fault or
        /// cancellation into the returned Task.
        /// </summary>
        static async Task AsTask<T>(ValueTask<T> task)=>
            await task;


        static async Task AsTask(ValueTask vTask)=>
            await vTask;


        /// <summary>
        /// Lets the await resume without capturing the current synchronization context.
        /// </summary>
        public static ConfiguredTaskAwaitable ConfigureAwaitFalse(this Task @this) =>
            @this.ConfigureAwait(false);


        public static ConfiguredTaskAwaitable<T> ConfigureAwaitFalse<T>(this Task<T> @this) =>
            @this.ConfigureAwait(false);


        /// <summary>
        /// Alias of ConfigureAwaitFalse.
        /// </summary>
        public static ConfiguredTaskAwaitable ConfigAwaitFalse(this Task @this) =>
            @this.ConfigureAwait(false);


        public static ConfiguredTaskAwaitable<T> ConfigAwaitFalse<T>(this Task<T> @this) =>
            @this.ConfigureAwait(false);




        public static ConfiguredValueTaskAwaitable ConfigureAwaitFalse(this ValueTask @this) =>
            @this.ConfigureAwait(false);


        public static ConfiguredValueTaskAwaitable<T> ConfigureAwaitFalse<T>(this ValueTask<T> @this) =>
            @this.ConfigureAwait(false);


        /// <summary>
        /// TrySetCanceled does nothing if the source already completed, so a result set earlier
        /// wins. The same source is returned for chaining.
        /// </summary>
        public static TaskCompletionSource CancelWith(TaskCompletionSource @this,
            CancellationToken cancellationToken)
        {
            cancellationToken.Register(() => @this.TrySetCanceled(cancellationToken));
            return @this;
        }


        public static TaskCompletionSource<TResult> CancelWith<TResult>(TaskCompletionSource<TResult> @this,
            CancellationToken cancellationToken)
        {
            cancellationToken.Register(() => @this.TrySetCanceled(cancellationToken));
            return @this;
        }


        /// <summary>
        /// The new source mirrors the task's outcome through Link.
        /// </summary>
        public static TaskCompletionSource<T> AsTaskCompletionSource<T>(Task<T> @this)
        {
            var task = new TaskCompletionSource<T>();
            Link(task, @this);
            return task;
        }


        /// <summary>
        /// Copies clone's result, cancellation or exception into who. On a fault, who gets
        /// t.Exception, an AggregateException, so awaiting who's task throws that
        /// AggregateException rather than the inner exception. The TrySet calls leave who unchanged
        /// if it was already completed.
        /// </summary>
        public static void Link<T>(TaskCompletionSource<T> who, Task<T> clone)
        {
            clone.ContinueWith(
                t =>
                {
                    switch (t.Status)
                    {
                        case TaskStatus.RanToCompletion: who.TrySetResult(t.Result); break;
                        case TaskStatus.Faulted: who.TrySetException(t.Exception); break;
                        default: who.TrySetCanceled(); break;
                    }
                });
        }


        /// <summary>
        /// A result-less clone maps success to default(T). This overload uses the Set methods, so
        /// who must not be completed by anything else.
        /// </summary>
        public static void Link<T>(TaskCompletionSource<T> who, Task clone)
        {
            clone.ContinueWith(
                t =>
                {
                    switch (t.Status)
                    {
                        case TaskStatus.RanToCompletion: who.SetResult(default(T)); break;
                        case TaskStatus.Faulted: who.SetException(t.Exception); break;
                        default: who.SetCanceled(); break;
                    }
                });
        }


        public static Task<T> ContinueWith<T>(Task @this, Func<Task, T> task,
            TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            var cancellation = new CancellationTokenSource();
            var next = new Task<T>(() => task(@this), cancellation.Token);
            @this.ContinueWith(_ => next.Start(), option)
                .ContinueWith(_ => cancellation.Cancel(), TaskContinuationOptions.OnlyOnCanceled);
            return next;
        }

        /// <summary>
        /// Same scheme, but the delegate does not receive the antecedent.
        /// </summary>
        public static Task<T> ContinueWith<T>(this Task @this, Func<T> task,
            TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            var cancellation = new CancellationTokenSource();
            var next = new Task<T>(task, cancellation.Token);
            @this.ContinueWith(_ => next.Start(), option)
                .ContinueWith(_ => cancellation.Cancel(), TaskContinuationOptions.OnlyOnCanceled);
            return next;
        }


        public static async Task<T> ContinueWith<T>(this Task @this, Func<Task, Task<T>> task, TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            try
            {
                await @this;
            }
            catch
            {
                if (0 != (option & TaskContinuationOptions.NotOnFaulted))
                {
                    return default(T);
                }
            }
            return await task(@this).ConfigureAwaitFalse();
        }


        /// <summary>
        /// Same flow as above, but the delegate does not receive the antecedent.
        /// </summary>
        public static async Task<T> ContinueWith<T>(this Task @this, Func<Task<T>> task, TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            try
            {
                await @this.ConfigureAwaitFalse();
            }
            catch
            {
                if (0 != (option & TaskContinuationOptions.NotOnFaulted))
                {
                    return default(T);
                }
            }
            return await task().ConfigureAwaitFalse();
        }



        /// <summary>
        /// Same cold-task scheme as the non-generic overload, with the typed antecedent passed to
        /// the delegate.
        /// </summary>
        public static Task<T1> ContinueWith<T0, T1>(this Task<T0> @this, Func<Task<T0>, T1> task,
            TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            var cancellation = new CancellationTokenSource();
            var next = new Task<T1>(() => task(@this), cancellation.Token);
            @this.ContinueWith(_ => next.Start(), option)
                .ContinueWith(_ => cancellation.Cancel(), TaskContinuationOptions.OnlyOnCanceled);
            return next;
        }

        /// <summary>
        /// Cold-task scheme with a delegate that does not receive the antecedent.
        /// </summary>
        public static Task<T1> ContinueWith<T0, T1>(this Task<T0> @this, Func<T1> task,
            TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            var cancellation = new CancellationTokenSource();
            var next = new Task<T1>(task, cancellation.Token);
            @this.ContinueWith(_ => next.Start(), option)
                .ContinueWith(_ => cancellation.Cancel(), TaskContinuationOptions.OnlyOnCanceled);
            return next;
        }


        /// <summary>
        /// Async form: failures become default(T1) under NotOnFaulted, and otherwise the delegate
        /// still runs.
        /// </summary>
        public static async Task<T1> ContinueWith<T0, T1>(this Task<T0> @this, Func<Task<T0>, Task<T1>> task,
            TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            try
            {
                await @this.ConfigureAwaitFalse();
            }
            catch
            {
                if (0 != (option & TaskContinuationOptions.NotOnFaulted))
                {
                    return default(T1);
                }
            }
            return await task(@this).ConfigureAwaitFalse();
        }


        /// <summary>
        /// Async form with a delegate that does not receive the antecedent; the failure handling is
        /// the same.
        /// </summary>
        public static async Task<T1> ContinueWith<T0, T1>(this Task<T0> @this, Func<Task<T1>> task,
            TaskContinuationOptions option = TaskContinuationOptions.None)
        {
            try
            {
                await @this.ConfigureAwaitFalse();
            }
            catch
            {
                if (0 != (option & TaskContinuationOptions.NotOnFaulted))
                {
                    return default(T1);
                }
            }
            return await task().ConfigureAwaitFalse();
        }




        /// <summary>
        /// Polls the predicate with a pause of delay between checks, with no cancellation or upper
        /// bound. Example: a predicate that turns true after 250 ms, with a 100 ms delay, is
        /// checked at 0, 100, 200 and 300 ms, so the method completes at about 300 ms.
        /// </summary>
        public static async Task Delay(Func<bool> predicate, TimeSpan delay)
        {
            while (false == predicate())
            {
                await Task.Delay(delay);
            }
        }
    }
}
