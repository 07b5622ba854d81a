/*
 * Provides one shared IAsyncDisposable whose DisposeAsync does nothing.
 */
using System;
using System.Threading.Tasks;

namespace Priravio.Common.Logging.Models
{
    public sealed class NullScope : IAsyncDisposable
    {
        public static NullScope Singleton { get; } = new NullScope();

        private NullScope()
        {
        }

        public ValueTask DisposeAsync()
        {
            // A default ValueTask is already completed, so awaiting it finishes at once.
            return new ValueTask();
        }


    }
}
