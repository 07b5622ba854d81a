using System;

namespace Priravio.Logging
{
    /// <summary>
    /// The logging scope of loggers that keep no scopes: disposing it does nothing.
    /// </summary>
    internal sealed class EmptyScope : IDisposable
    {
        private static readonly EmptyScope Instance = new EmptyScope();

        private EmptyScope()
        {
        }

        public static IDisposable Create()
        {
            return Instance;
        }

        public void Dispose()
        {
        }
    }
}
