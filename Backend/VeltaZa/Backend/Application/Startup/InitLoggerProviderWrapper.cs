using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using Priravio.Logging;
using Priravio.Logging.NLog;

namespace VeltaZa.Backend.Application.Startup;

/// <summary>
///     The logger provider of the start, handed to the modules as <see cref="IInitLoggerProvider" />: it logs through NLog
///     and keeps what the start logged, by category.
/// </summary>
internal class InitLoggerProviderWrapper : IInitLoggerProvider
{
    private readonly NLogLoggerProvider _provider;

    public InitLoggerProviderWrapper(NLogLoggerProvider provider)
    {
        _provider = provider;
    }

    public List<KeyValuePair<string, List<LogEntry>>> Entries { get; } = new();

    public ILogger CreateLogger(string categoryName)
    {
        var entries = new List<LogEntry>();
        lock (Entries)
        {
            Entries.Add(new KeyValuePair<string, List<LogEntry>>(categoryName, entries));
        }

        return new NLogLoggerWrapper(_provider.CreateLogger(categoryName), entries);
    }

    public void Dispose()
    {
        Entries.Clear();
    }
}
