namespace Priravio.Redux;

/// <summary>
/// The dispatcher of a service scope: the stores tell dispatches of one scope from those of another by this object.
/// </summary>
internal sealed class ScopedDispatcher : IDispatcher
{
}
