using Microsoft.Extensions.Logging;
using NLog.Extensions.Logging;
using Priravio.Logging;
using Priravio.Logging.NLog;

namespace VeltaZa.Backend.Application.Startup;

/// <summary>
///     The logger provider of the start, handed to the modules as <see cref="IInitLoggerProvider" />.
/// </summary>
internal class InitLoggerProviderWrapper : IInitLoggerProvider
{
    private readonly NLogLoggerProvider _provider;

    public InitLoggerProviderWrapper(NLogLoggerProvider provider)
    {
        _provider = provider;
    }

    public ILogger CreateLogger(string categoryName) => new NLogLoggerWrapper(_provider.CreateLogger(categoryName));

    public void Dispose()
    {
    }
}
