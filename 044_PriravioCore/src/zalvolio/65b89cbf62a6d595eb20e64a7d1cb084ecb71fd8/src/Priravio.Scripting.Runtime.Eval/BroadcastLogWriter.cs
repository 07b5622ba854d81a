using System;

namespace Priravio.Scripting.Runtime;

class BroadcastLogWriter : ILogWriter, IDisposable {
    Action _onDispose;
    readonly ILogWriter[] _targets;
    public BroadcastLogWriter( ILogWriter[] targets,  Action onDispose) {
        _onDispose = onDispose;
        _targets = targets ?? Array.Empty<ILogWriter>();
    }
    public  void fv(object value) {
        foreach (var s in _targets)
            s.fv(value);
    }
    public  void fw(string message) {
        foreach (var s in _targets)
            s.fw(message);
    }
    public  void fx(string format,  params object[] args) {
        foreach (var s in _targets)
            s.fx(format, args);
    }
    public void eval_fy(object value) {
        foreach (var s in _targets)
            s.eval_fy(value);
    }
    public void eval_fz(string message) {
        foreach (var s in _targets)
            s.eval_fz(message);
    }
    public void eval_f0(string format, params object[] args) {
        foreach (var s in _targets)
            s.eval_f0(format, args);
    }
    public void eval_f1(int code, string message) {
        foreach (var s in _targets)
            s.eval_f1(code, message);
    }
    public void eval_f2(int code, string format,  params object[] args) {
        foreach (var s in _targets)
            s.eval_f2(code, format, args);
    }
    public void eval_f3(int code, string message) {
        foreach (var s in _targets)
            s.eval_f3(code, message);
    }
    public void eval_f4(int code, string format,  params object[] args) {
        foreach (var s in _targets)
            s.eval_f4(code, format, args);
    }
    public IDisposable eval_f5(PriravioHook options = null) {
        var disposables = new IDisposable[_targets.Length];
        for (var i = 0; i < _targets.Length; i++)
            disposables[i] = _targets[i].eval_f5(options);
        return new CompositeDisposable(disposables);
    }
    public  void Dispose()
        => _onDispose?.Invoke();
}
