/*
 * Raises events by calling each delegate in the handler's invocation list in order, and does
 * nothing when the handler is null.
 */
using System;

namespace eval {

  static class EventHandlerExtensions {

    /// <summary>
    /// Passes EventArgs.Empty for events that carry no data.
    /// </summary>
    public static void Raise(this EventHandler handler,Object sender) { handler.Raise(sender,EventArgs.Empty); }
    public static void Raise(this EventHandler handler,Object sender,EventArgs args) {
      if (handler!=null) {
        // The loop calls the subscribers present when the list is taken, and an exception from one
        // stops the rest.
        var J = handler.GetInvocationList();
        for (var i = 0;i<J.Length;++i) ((EventHandler)J[i])(sender,args);
      }
    }
    public static void Raise<TEventArgs>(EventHandler<TEventArgs> handler,Object sender,TEventArgs args) where TEventArgs : EventArgs {
      if (handler!=null) {
        var J = handler.GetInvocationList();
        for (var i = 0;i<J.Length;++i) ((EventHandler<TEventArgs>)J[i])(sender,args);
      }
    }
  }

}
