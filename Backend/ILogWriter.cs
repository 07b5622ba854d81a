using Priravio.Scripting.Runtime;

/// <summary>
///     Defines a minimal abstraction for writing log messages from domain/application code.
/// </summary>
internal interface ILogWriter
{
    /// <summary>
    ///     Writes an information log message.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public void Write(object message);

    /// <summary>
    ///     Writes an information log message.
    /// </summary>
    /// <param name="message">The message template to log.</param>
    public void Write(string message);

    /// <summary>
    ///     Writes a formatted information log message.
    /// </summary>
    /// <param name="format">The message template/format.</param>
    /// <param name="args">The arguments to format into the message.</param>
    public void Write(string format, params object[] args);

    /// <summary>
    ///     Writes a debug log message.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public void WriteLine(object message);

    /// <summary>
    ///     Writes a debug log message.
    /// </summary>
    /// <param name="message">The message template to log.</param>
    public void WriteLine(string message);

    /// <summary>
    ///     Writes a formatted debug log message.
    /// </summary>
    /// <param name="format">The message template/format.</param>
    /// <param name="args">The arguments to format into the message.</param>
    public void WriteLine(string format, params object[] args);

    /// <summary>
    ///     Writes a debug log message when the specified log level is enabled.
    /// </summary>
    /// <param name="level">The log level to check.</param>
    /// <param name="message">The message to log.</param>
    public void Write(int level, string message);

    /// <summary>
    ///     Writes a formatted debug log message when the specified log level is enabled.
    /// </summary>
    /// <param name="level">The log level to check.</param>
    /// <param name="format">The message template/format.</param>
    /// <param name="args">The arguments to format into the message.</param>
    public void Write(int level, string format, params object[] args);

    /// <summary>
    ///     Writes a warning log message when the specified log level is enabled.
    /// </summary>
    /// <param name="level">The log level to check.</param>
    /// <param name="message">The message to log.</param>
    public void WriteLine(int level, string message);

    /// <summary>
    ///     Writes a formatted warning log message when the specified log level is enabled.
    /// </summary>
    /// <param name="level">The log level to check.</param>
    /// <param name="format">The message template/format.</param>
    /// <param name="args">The arguments to format into the message.</param>
    public void WriteLine(int level, string format, params object[] args);

    /// <summary>
    ///     Begins a logical logging scope.
    /// </summary>
    /// <param name="scopeData">The strongly typed scope payload.</param>
    /// <returns>
    ///     An <see cref="System.IDisposable" /> token that should be disposed to end the scope,
    ///     or <c>null</c> if scope creation is not supported.
    /// </returns>
    public IDisposable Indent(PriravioHook scopeData = null);
}
