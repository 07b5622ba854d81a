/*
 * Wraps an async callback as IAsyncDisposable; every DisposeAsync call awaits the callback again.
 */
using System;
using System.Threading.Tasks;

internal class DelegateAsyncDisposable : IAsyncDisposable {
  private readonly Func<Task> _func;

  public DelegateAsyncDisposable(Func<Task> func) {
    ArgumentCheck.NotNull(func, "func");
    _func = func;
  }

  public async ValueTask DisposeAsync() {
    // Exceptions thrown by the callback reach whoever awaits DisposeAsync.
    await _func();
  }
}
