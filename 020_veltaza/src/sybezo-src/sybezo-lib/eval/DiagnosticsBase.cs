using Microsoft.Extensions.Logging;
using Priravio.Diagnostics.Trace;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Priravio;

namespace VeltaZa.Chronicle.Auth;


internal abstract class DiagnosticsBase : IDiagnostics, IDisposable, IDiagnosticsProvider, ICloneable, ILogger
{
    protected readonly int eval_a;
    protected readonly IServiceScopeContext eval_b;
    protected List<IDiagnostics> eval_c;
    protected readonly Type eval_d;

    protected readonly string eval_e;
    protected readonly string eval_f;

    protected readonly ILoggerFactory eval_g;
    protected readonly DiagnosticsBase? eval_h;
    protected readonly ILogger eval_i;

    private string _serviceName;
    private TraceCollection? _baseTraces = null;
    private TraceCollection? _messageTraces = null;
    private TraceCollection? _warningTraces = null;
    private TraceCollection? _errorTraces = null;

    protected int eval_o = 0;
    private bool _finished = false;

    protected DiagnosticsBase(object? value, string? name, string serviceName, int level, DiagnosticsBase? parent, IServiceScopeContext context, ILoggerFactory loggerFactory, ILogger logger)
    {
        eval_a = level;
        eval_b = context;
        eval_g = loggerFactory;
        eval_e = name;
        eval_i = logger;
        eval_h = parent;
        _serviceName = serviceName;

        eval_e = name;
        eval_f = "";

        eval_d = value?.GetType();

        if (level > 0)
        {
            var ancestor = parent;
            if (ancestor == null)
            {
                eval_f += $"<<{level}>>/";
            }
            else
            {
                eval_f += "<<";
                while (ancestor != null)
                {
                    if (ancestor.eval_ow() != null)
                    {
                        eval_f = $"{eval_f}{ancestor.eval_ow()}>";
                    }
                    else if (ancestor.eval_d != null && ancestor.eval_d != eval_d)
                    {
                        eval_f = $"{eval_f}{ancestor.eval_d.Name}>";
                    }

                    ancestor = ancestor.eval_h;
                }

                eval_f = $"{eval_f}>";
            }
        }

        eval_f = name == null ? eval_f : $"{eval_f}@{name}";

        eval_m(new TraceCollection(level, name, serviceName, TraceLevel.Info, eval_f, logger, 20));
        eval_n(new TraceCollection(level, name, serviceName, TraceLevel.Debug, eval_f, logger, 20));
        eval_k(new TraceCollection(level, name, serviceName, TraceLevel.Error, eval_f, logger, 20));
        eval_l(new TraceCollection(level, name, serviceName, TraceLevel.Warning, eval_f, logger, 20));
    }

    /// <summary>
    /// Specifies a start of an evaluation object.
    /// </summary>
    public IDiagnostics eval_om<T>(T value)
    {
        return eval_on(value, null);
    }

    public IDiagnostics eval_on<T>(T value, string? name)
    {
        var result = new Priravio.TypedDiagnostics<T>(value, name, eval_oo(), eval_a + 1, this, eval_b, eval_g, null);

        if (eval_c == null)
        {
            eval_c = new List<IDiagnostics>();
        }

        // add it to the collection
        eval_c.Add(result);

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void eval_l(string message)
    {
        eval_oq().a(new TraceEntry(message));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception eval_k(Exception exception, string message)
    {
        eval_or().a(new TraceEntry(message, exception, null));
        return exception;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception eval_k(Exception exception, string message, string detail)
    {
        eval_or().a(new TraceEntry(message, exception, detail));
        return exception;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception eval_k(Exception exception)
    {
        eval_or().a(new TraceEntry(exception));
        return exception;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception eval_k(TraceEntry entry)
    {
        eval_or().a(entry);
        return entry.Exception;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void eval_l(string message, Exception? exception = null)
    {
        eval_oq().a(new TraceEntry(message, exception, null));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void eval_k(string message, Exception? exception = null)
    {
        eval_op().a(new TraceEntry(message, exception, null));
    }

    private void Dispose(bool disposing)
    {
        if (_finished) { return; }
        _finished = true;

        if (!disposing) { return; }
        if (eval_o != 0) { return; }

        a();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string eval_oo()
    {
        return _serviceName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void eval_k(string serviceName)
    {
        _serviceName = serviceName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection eval_k()
    {
        return _baseTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void eval_n(TraceCollection traces)
    {
        _baseTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection eval_op()
    {
        return _messageTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void eval_m(TraceCollection traces)
    {
        _messageTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection eval_oq()
    {
        return _warningTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void eval_l(TraceCollection traces)
    {
        _warningTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection eval_or()
    {
        return _errorTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void eval_k(TraceCollection traces)
    {
        _errorTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool eval_os()
    {
        if (eval_oq() == null) { return false; }
        else { return eval_oq()!.HasData; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool eval_ot()
    {
        if (eval_or() == null) { return false; }
        else { return eval_or()!.HasData; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool eval_ou()
    {
        if (eval_op() == null) { return false; }
        else { return eval_op()!.HasData; }
    }

    public void a() 
    {
        eval_o++;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IList<IDiagnostics> eval_ov()
    {
        return eval_c;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string eval_ow()
    {
        return eval_e;
    }

    object ICloneable.Clone()
    {
        return ox();
    }

    public abstract IDiagnostics ox();
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        eval_i.Log(logLevel, eventId, state, exception, formatter);
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return eval_i.IsEnabled(logLevel);
    }

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull
    {
        return eval_i.BeginScope<TState>(state);
    }

    public void Dispose()
    {
        Dispose(true);
    }
}
