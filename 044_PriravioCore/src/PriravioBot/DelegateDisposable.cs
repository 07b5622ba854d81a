using System;

internal class DelegateDisposable : IDisposable {
  private readonly Action _action;

  public DelegateDisposable(Action action) {
    gh_eval_zi.eval_a(action, "action");
    _action = action;
  }

  public void Dispose() {
    _action();
  }
}
