/*
 * Wraps an Action so that disposing runs it at most once.
 */
using System;

namespace Priravio;

internal sealed class ActionDisposable : IDisposable
{
  private Action action;

  public ActionDisposable(Action action)
  {
    this.action = action;
    // A null action is rejected here, so the constructor throws.
    if (action == null)
      throw new ArgumentNullException(nameof (action));
  }

  public void Dispose() => this.Dispose(false);

  private void Dispose(bool disposing)
  {
    if (this.action == null)
      return;
    this.action();
    // Clearing the action makes repeated Dispose calls do nothing.
    this.action = null;
  }
}
