using Priravio;

/// <summary>
/// A reducer, effect or action handler bound to the action type it handles.
/// </summary>
internal interface IActionHandler
{
    ActionType ActionType { get; }
}
