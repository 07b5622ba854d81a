/*
 * Base for a tree of diagnostics nodes that record trace entries in four severity collections and
 * forward ILogger calls to a wrapped logger. CreateDiagnostics builds a child with Level + 1 and
 * this node as parent, then adds it to a Children list that is created on first use. The
 * constructor derives TracePath from the level, the ancestors' names or owner types, and the
 * node's own name, then hands that path to every collection. Finish only counts calls, and Dispose
 * acts once, calling Finish only if Finish was never called before.
 */
using Microsoft.Extensions.Logging;
using Priravio.Diagnostics.Trace;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Priravio;

namespace VeltaZa.Chronicle.Auth;


internal abstract class DiagnosticsBase : IDiagnostics, IDisposable, IDiagnosticsProvider, ICloneable, ILogger
{
    protected readonly int Level;
    protected readonly IServiceScopeContext Context;
    /// <summary>
    /// Stays null until the first CreateDiagnostics call, so GetChildren returns null for a node
    /// without children.
    /// </summary>
    protected List<IDiagnostics> Children;
    protected readonly Type OwnerType;

    protected readonly string Name;
    protected readonly string TracePath;

    protected readonly ILoggerFactory LoggerFactory;
    protected readonly DiagnosticsBase? Parent;
    protected readonly ILogger Logger;

    private string _serviceName;
    private TraceCollection? _baseTraces = null;
    private TraceCollection? _messageTraces = null;
    private TraceCollection? _warningTraces = null;
    private TraceCollection? _errorTraces = null;

    /// <summary>
    /// Number of Finish calls; Dispose(true) skips its own Finish when this is non-zero.
    /// </summary>
    protected int FinishCount = 0;
    /// <summary>
    /// Set by the first Dispose call so later calls return at once.
    /// </summary>
    private bool _finished = false;

    protected DiagnosticsBase(object? value, string? name, string serviceName, int level, DiagnosticsBase? parent, IServiceScopeContext context, ILoggerFactory loggerFactory, ILogger logger)
    {
        Level = level;
        Context = context;
        LoggerFactory = loggerFactory;
        Name = name;
        Logger = logger;
        Parent = parent;
        _serviceName = serviceName;

        Name = name;
        TracePath = "";

        OwnerType = value?.GetType();

        // A level 0 node gets no prefix, so its path is empty or just "@name".
        if (level > 0)
        {
            var ancestor = parent;
            if (ancestor == null)
            {
                // With no parent the level number stands in, e.g. level 3 gives "<<3>>/".
                TracePath += $"<<{level}>>/";
            }
            else
            {
                // Ancestors are walked from nearest to farthest. Example: parent named "Auth",
                // grandparent unnamed with owner type Session (not this node's type), own name
                // "Check" gives "<<Auth>Session>>@Check".
                TracePath += "<<";
                while (ancestor != null)
                {
                    // A named ancestor contributes its name. An unnamed one contributes its owner
                    // type name only when that type is known and differs from this node's,
                    // otherwise it is skipped.
                    if (ancestor.GetName() != null)
                    {
                        TracePath = $"{TracePath}{ancestor.GetName()}>";
                    }
                    else if (ancestor.OwnerType != null && ancestor.OwnerType != OwnerType)
                    {
                        TracePath = $"{TracePath}{ancestor.OwnerType.Name}>";
                    }

                    ancestor = ancestor.Parent;
                }

                TracePath = $"{TracePath}>";
            }
        }

        // A null name leaves the prefix unchanged.
        TracePath = name == null ? TracePath : $"{TracePath}@{name}";

        // The four collections share level, name, service name, path and logger and differ only in
        // TraceLevel: messages Info, base Debug, errors Error, warnings Warning.
        SetMessageTraces(new TraceCollection(level, name, serviceName, TraceLevel.Info, TracePath, logger, 20));
        SetBaseTraces(new TraceCollection(level, name, serviceName, TraceLevel.Debug, TracePath, logger, 20));
        SetErrorTraces(new TraceCollection(level, name, serviceName, TraceLevel.Error, TracePath, logger, 20));
        SetWarningTraces(new TraceCollection(level, name, serviceName, TraceLevel.Warning, TracePath, logger, 20));
    }

    /// <summary>
    /// Specifies a start of an evaluation object.
    /// </summary>
    public IDiagnostics CreateDiagnostics<T>(T value)
    {
        return CreateDiagnostics(value, null);
    }

    public IDiagnostics CreateDiagnostics<T>(T value, string? name)
    {
        // The child is built with the service name current at this moment.
        var result = new Priravio.TypedDiagnostics<T>(value, name, GetServiceName(), Level + 1, this, Context, LoggerFactory, null);

        // Lazy creation keeps childless nodes from allocating a list.
        if (Children == null)
        {
            Children = new List<IDiagnostics>();
        }

        // add it to the collection
        Children.Add(result);

        return result;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void TraceWarning(string message)
    {
        GetWarningTraces().AddEntry(new TraceEntry(message));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception TraceError(Exception exception, string message)
    {
        GetErrorTraces().AddEntry(new TraceEntry(message, exception, null));
        return exception;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception TraceError(Exception exception, string message, string detail)
    {
        GetErrorTraces().AddEntry(new TraceEntry(message, exception, detail));
        return exception;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception TraceError(Exception exception)
    {
        GetErrorTraces().AddEntry(new TraceEntry(exception));
        return exception;
    }

    /// <summary>
    /// Returns whatever exception the supplied entry carries.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public Exception TraceError(TraceEntry entry)
    {
        GetErrorTraces().AddEntry(entry);
        return entry.Exception;
    }

    /// <summary>
    /// A call with only a message binds to the one-argument overload above, by C# overload rules;
    /// this one is chosen when an exception is passed.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void TraceWarning(string message, Exception? exception = null)
    {
        GetWarningTraces().AddEntry(new TraceEntry(message, exception, null));
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void TraceMessage(string message, Exception? exception = null)
    {
        GetMessageTraces().AddEntry(new TraceEntry(message, exception, null));
    }

    /// <summary>
    /// The order matters: the flag is set first, so a non-disposing call or an already finished
    /// node still marks the object done and later calls never reach Finish.
    /// </summary>
    private void Dispose(bool disposing)
    {
        if (_finished) { return; }
        _finished = true;

        if (!disposing) { return; }
        if (FinishCount != 0) { return; }

        Finish();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetServiceName()
    {
        return _serviceName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetServiceName(string serviceName)
    {
        _serviceName = serviceName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection GetBaseTraces()
    {
        return _baseTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBaseTraces(TraceCollection traces)
    {
        _baseTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection GetMessageTraces()
    {
        return _messageTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetMessageTraces(TraceCollection traces)
    {
        _messageTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection GetWarningTraces()
    {
        return _warningTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWarningTraces(TraceCollection traces)
    {
        _warningTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TraceCollection GetErrorTraces()
    {
        return _errorTraces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetErrorTraces(TraceCollection traces)
    {
        _errorTraces = traces;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasWarnings()
    {
        // False only if the collection was replaced with null; otherwise the collection's HasData
        // decides.
        if (GetWarningTraces() == null) { return false; }
        else { return GetWarningTraces()!.HasData; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasErrors()
    {
        if (GetErrorTraces() == null) { return false; }
        else { return GetErrorTraces()!.HasData; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasMessages()
    {
        if (GetMessageTraces() == null) { return false; }
        else { return GetMessageTraces()!.HasData; }
    }

    /// <summary>
    /// Only increments the counter and does not touch the trace collections or children.
    /// </summary>
    public void Finish() 
    {
        FinishCount++;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IList<IDiagnostics> GetChildren()
    {
        return Children;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetName()
    {
        return Name;
    }

    /// <summary>
    /// Explicit ICloneable implementation; the copy is produced by the subclass through
    /// CloneDiagnostics.
    /// </summary>
    object ICloneable.Clone()
    {
        return CloneDiagnostics();
    }

    public abstract IDiagnostics CloneDiagnostics();
    /// <summary>
    /// ILogger calls go straight to the wrapped Logger and are not added to any trace collection.
    /// </summary>
    public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
    {
        Logger.Log(logLevel, eventId, state, exception, formatter);
    }

    public bool IsEnabled(LogLevel logLevel)
    {
        return Logger.IsEnabled(logLevel);
    }

    public IDisposable? BeginScope<TState>(TState state) where TState : notnull
    {
        return Logger.BeginScope<TState>(state);
    }

    /// <summary>
    /// Public disposal always takes the disposing path, so Finish runs here unless Finish was
    /// already called.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
    }
}
