/*
 * Supplies one shared IDisposable whose Dispose does nothing.
 */
using System;

internal sealed class NullDisposable : IDisposable {
  private static readonly NullDisposable _instance;

  public static NullDisposable Instance => _instance;

  /// <summary>
  /// Private, so Instance holds the only instance.
  /// </summary>
  private NullDisposable() {
  }

  public void Dispose() {
  }

  static NullDisposable() {
    _instance = new NullDisposable();
  }
}
