/*
 * Disposes a fixed array of disposables as one unit, in array order, skipping null entries.
 */
using System;

internal class CompositeDisposable : IDisposable {
  private IDisposable[] _disposables;

  private bool _disposed;

  public CompositeDisposable(IDisposable[] disposables) {
    _disposables = disposables;
  }

  public void Dispose() {
    if (_disposed) {
      return;
    }

    IDisposable[] disposables = _disposables;
    for (int i = 0; i < disposables.Length; i++) {
      disposables[i]?.Dispose();
    }

    // Set only after every element is disposed, so later calls do nothing.
    _disposed = true;
  }
}
