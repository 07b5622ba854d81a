using Microsoft.Extensions.Logging;

namespace Priravio.Logging;

/// <summary>
///     Represents a provider that captures initialization-time log entries.
/// </summary>
public interface IInitLoggerProvider : ILoggerProvider, IDisposable
{
    /// <summary>
    ///     Gets the captured log entries grouped by category.
    /// </summary>
    List<KeyValuePair<string, List<LogEntry>>> Entries { get; }
}
