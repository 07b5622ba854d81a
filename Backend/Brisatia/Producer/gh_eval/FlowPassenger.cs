using System;
using System.Threading;
using System.Threading.Tasks;

namespace Brisatia.Producer.gh_eval
{
    /// <summary>
    /// Passenger to contain all staff necessary for creating
    /// an execution flow
    /// </summary>
    /// <typeparam name="T0">the type of producer's return value</typeparam>
    internal class FlowPassenger<T0>
    {

        /// <summary>
        /// Whether the whole execution flow should be stopped
        /// </summary>
        public bool IsStopRequested => StopTokenSource.IsCancellationRequested;

        /// <summary>
        /// The cancellation monitor to throw exceptions for the execution flow
        /// </summary>
        public CancellationTokenSource GetExceptionTokenSource() => _exceptionTokenSource;
        private readonly CancellationTokenSource _exceptionTokenSource;
        /// <summary>
        /// The cancellation monitor which stops the execution flow
        /// </summary>
        internal readonly CancellationTokenSource StopTokenSource;
        private readonly TaskCompletionSource<FlowOutput<T0>> _completion;

        /// <summary>
        /// Create a delivery-platform according to a passenger
        /// </summary>
        /// <param name="stopTokenSource">The cancellation monitor which stops the whole execution flow</param>
        /// <param name="exceptionTokenSource">The cancellation monitor which stops the whole execution flow when triggered by exception </param>
        public FlowPassenger(CancellationTokenSource stopTokenSource, CancellationTokenSource exceptionTokenSource)
        {
            _exceptionTokenSource = exceptionTokenSource;
            // Only the stop source is checked for null here; the exception source is stored as
            // given.
            StopTokenSource = stopTokenSource ?? throw new ArgumentNullException(nameof(stopTokenSource));
            // There is one completion source per passenger, so GetCompletionTask always returns
            // the same task and IsCompleted follows it.
            _completion = new TaskCompletionSource<FlowOutput<T0>>();
        }

        /// <summary>
        /// Whether the execution flow has completed
        /// </summary>
        public bool IsCompleted => GetCompletionTask().IsCompleted;

        /// <summary>
        /// Cancel the whole execution flow
        /// </summary>
        /// <param name="isExceptional">Whether the execution flow stopped normally or with exception</param>
        public void Cancel(bool isExceptional = false)
        {
            // The exception source is cancelled before the stop source, so code reacting to the
            // stop token can already see IsExceptionRequested as true and tell a failure from a
            // normal stop.
            if (isExceptional)
            {
                GetExceptionTokenSource().Cancel();
            }

            // Stop is requested in both cases, and a normal cancel leaves the exception source
            // untouched. Cancelling does not complete the completion task.
            StopTokenSource.Cancel();
        }

        /// <summary>
        /// Mark the end of the execution flow succesfully and notify all blocking threads 
        /// </summary>
        /// <param name="output">The final output of the execution flow</param>
        public void Complete(FlowOutput<T0> output)
        {

            // SetResult throws InvalidOperationException if the task has already completed, so
            // Complete may be called at most once per passenger.
            _completion.SetResult(output);
        }

        /// <summary>
        /// The unique Task instance indicate the status of the execution flow
        /// </summary>
        public Task<FlowOutput<T0>> GetCompletionTask() => _completion.Task;

        /// <summary>
        /// Whether whole execution flow was canceled by an exception
        /// </summary>
        public bool IsExceptionRequested => GetExceptionTokenSource().IsCancellationRequested;
    }
}
