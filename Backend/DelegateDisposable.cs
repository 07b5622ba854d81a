/*
 * Wraps a synchronous callback as IDisposable, running it on every Dispose call.
 */
using System;

internal class DelegateDisposable : IDisposable {
  private readonly Action _action;

  public DelegateDisposable(Action action) {
    ArgumentCheck.NotNull(action, "action");
    _action = action;
  }

  public void Dispose() {
    _action();
  }
}
