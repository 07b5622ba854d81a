using System;
using Priravio.Redux;

/// <summary>
/// A dispatch scope of a store, opened by one dispatcher.
/// </summary>
internal interface IDispatchScope : IDisposable
{
    IDispatcher Dispatcher { get; }
}
