/// <summary>
///     Represents log severity levels.
/// </summary>
internal enum LogSeverity
{
    /// <summary>
    ///     Debug-level log message.
    /// </summary>
    Debug = 0,

    /// <summary>
    ///     Information-level log message.
    /// </summary>
    Information = 1,

    /// <summary>
    ///     Warning-level log message.
    /// </summary>
    Warning = 10
}
