namespace Priravio.Startup;

/// <summary>
/// The application cannot start with its configuration (e.g. a profile directory that cannot be created).
/// </summary>
internal class AppStartupException : Exception
{
    public AppStartupException(string message) : base(message)
    {
    }
}
