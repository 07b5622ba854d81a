/*
 * Sends every logging call to each writer of a fixed array, in array order, passing the arguments
 * through unchanged. A null array is replaced by an empty one, so calls then do nothing. Indent
 * gathers one scope per writer into a single CompositeDisposable, while Dispose only runs the
 * supplied callback.
 */
using System;

namespace Priravio.Scripting.Runtime;

class BroadcastLogWriter : ILogWriter, IDisposable {
    Action _onDispose;
    readonly ILogWriter[] _targets;
    public BroadcastLogWriter( ILogWriter[] targets,  Action onDispose) {
        _onDispose = onDispose;
        // Swapping null for an empty array lets every loop below run without a null check.
        _targets = targets ?? Array.Empty<ILogWriter>();
    }
    public  void Write(object value) {
        foreach (var s in _targets)
            s.Write(value);
    }
    public  void Write(string message) {
        foreach (var s in _targets)
            s.Write(message);
    }
    /// <summary>
    /// The params array is handed to each target as-is, so all targets receive the same array
    /// instance.
    /// </summary>
    public  void Write(string format,  params object[] args) {
        foreach (var s in _targets)
            s.Write(format, args);
    }
    public void WriteLine(object value) {
        foreach (var s in _targets)
            s.WriteLine(value);
    }
    public void WriteLine(string message) {
        foreach (var s in _targets)
            s.WriteLine(message);
    }
    public void WriteLine(string format, params object[] args) {
        foreach (var s in _targets)
            s.WriteLine(format, args);
    }
    public void Write(int code, string message) {
        foreach (var s in _targets)
            s.Write(code, message);
    }
    public void Write(int code, string format,  params object[] args) {
        foreach (var s in _targets)
            s.Write(code, format, args);
    }
    public void WriteLine(int code, string message) {
        foreach (var s in _targets)
            s.WriteLine(code, message);
    }
    public void WriteLine(int code, string format,  params object[] args) {
        foreach (var s in _targets)
            s.WriteLine(code, format, args);
    }
    public IDisposable Indent(PriravioHook options = null) {
        // Slot i holds the scope of target i; with no targets an empty array is wrapped.
        var disposables = new IDisposable[_targets.Length];
        for (var i = 0; i < _targets.Length; i++)
            disposables[i] = _targets[i].Indent(options);
        return new CompositeDisposable(disposables);
    }
    /// <summary>
    /// A null callback makes this a no-op; the targets themselves are not disposed here, and each
    /// call runs the callback again.
    /// </summary>
    public  void Dispose()
        => _onDispose?.Invoke();
}
