namespace VeltaZa.Backend.Application.Startup
{
    /// <summary>
    /// The request scope as the startup services see it: registered per scope, like the startup context, session and state.
    /// </summary>
    internal abstract class StartupScope
    {
    }
}
