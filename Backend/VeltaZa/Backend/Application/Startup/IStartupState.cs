namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// Whether the application's startup initialization has completed without error.
    /// </summary>
    internal interface IStartupState
    {
        bool IsReady { get; }
    }
}
