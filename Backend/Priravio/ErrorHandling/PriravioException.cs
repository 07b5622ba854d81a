namespace Priravio.ErrorHandling
{
    /// <summary>
    /// An exception of the framework that carries an error code (copied into <see cref="Model.ErrorInfo"/>).
    /// </summary>
    internal class PriravioException : Exception
    {
        public PriravioException(string message, string? errorCode = null)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public string? ErrorCode { get; }
    }
}
