/*
 * Supplies one shared IAsyncDisposable whose disposal does no work and finishes at once.
 */
using System;
using System.Threading.Tasks;

internal sealed class NullAsyncDisposable : IAsyncDisposable {
  private static readonly NullAsyncDisposable _instance;

  public static NullAsyncDisposable Instance => _instance;

  private NullAsyncDisposable() {
  }

  public ValueTask DisposeAsync() {
    // The default ValueTask is already completed.
    return default(ValueTask);
  }

  static NullAsyncDisposable() {
    _instance = new NullAsyncDisposable();
  }
}
