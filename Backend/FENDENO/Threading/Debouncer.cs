/*
 * Delays work until a fixed quiet period passes with no newer call, so that a quick burst of calls
 * runs only the last one. Both overloads share one CancellationTokenSource field: each call
 * cancels the previous call's pending wait, then starts its own. With a 300 ms delay and calls at
 * 0 and 100 ms, the first wait is cancelled and only the second runs, at about 400 ms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace FENDENO.Threading
{
    internal class Debouncer
    {
        // Fields
        private CancellationTokenSource cancellation;
        private readonly TimeSpan delay;

        // Methods
        public Debouncer(TimeSpan delay)
        {
            this.delay = delay;
        }

        public async Task Debounce(Action<CancellationToken> action)
        {
            try
            {
                // Cancelling the previous source makes that call's Task.Delay throw
                // TaskCanceledException, which its catch ignores, so the superseded work never
                // runs.
                if (this.cancellation != null)
                {
                    this.cancellation.Cancel();
                }
                this.cancellation = new CancellationTokenSource();
                await Task.Delay(this.delay, this.cancellation.Token);
                this.cancellation.Token.ThrowIfCancellationRequested();
                // The action gets the token, so it can notice if a newer call cancels it while it
                // runs.
                action(this.cancellation.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }

        public async Task Debounce(Func<CancellationToken, Task> task)
        {
            try
            {
                if (this.cancellation != null)
                {
                    this.cancellation.Cancel();
                }
                this.cancellation = new CancellationTokenSource();
                await Task.Delay(this.delay, this.cancellation.Token);
                this.cancellation.Token.ThrowIfCancellationRequested();
                // The task is awaited inside the try, so a TaskCanceledException it throws is also
                // ignored.
                await task(this.cancellation.Token);
            }
            catch (TaskCanceledException)
            {
            }
        }
    }
}
