/*
 * An internal Exception subclass that adds nothing beyond the usual constructors.
 */
namespace VeltaZa.WebApp;

internal class WebAppException : Exception
{
    public WebAppException()
    {
    }

    public WebAppException(string message) : base(message)
    {
    }

    /// <summary>
    /// Keeps the causing exception as InnerException.
    /// </summary>
    public WebAppException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
