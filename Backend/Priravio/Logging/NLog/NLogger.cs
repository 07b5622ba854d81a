namespace Priravio.Logging.NLog
{
    /// <summary>
    /// The NLog logger class of the project's own loggers.
    /// </summary>
    internal class NLogger : global::NLog.Logger
    {
    }
}
