namespace Priravio.Redux;

/// <summary>
/// Who dispatches an action (one per service scope). Stores compare it by reference: an open dispatch scope of another
/// dispatcher is suspended while this one dispatches.
/// </summary>
internal interface IDispatcher
{
}
