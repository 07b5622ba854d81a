/*
 * Provides one shared IDisposable whose Dispose does nothing. The private constructor keeps
 * callers from making other instances.
 */
using System;
namespace Priravio.Common.Logging.Models
{
    public sealed class NoScope : IDisposable
    {
        public static NoScope Singleton { get; } = new NoScope();

        private NoScope()
        {
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
