/*
 * Adapts an ILoggerFactory to the Logging.eval_akq interface; each request hands the source, plus
 * an optional name, and the stored factory to Logging.eval_aku.eval_a.
 */
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace Priravio;

[PublicAPI]
internal class LoggerFactoryAdapter : Logging.eval_akq
{
    private readonly ILoggerProvider _provider;
    /// <summary>
    /// Both creation methods pass this same factory instance to every logger they build.
    /// </summary>
    private readonly ILoggerFactory _factory;

    public LoggerFactoryAdapter(ILoggerProvider provider, ILoggerFactory factory)
    {
        _provider = provider;
        _factory   = factory;
    }
    /// <inheritdoc />
    public eval_akp eval_eh<T>(T source)
        => Logging.eval_aku.eval_a(source, _factory);

    /// <inheritdoc />
    public eval_akp eval_ei<T>(T source, string name)
        => Logging.eval_aku.eval_a(source, name, _factory);
}
