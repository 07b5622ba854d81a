using Priravio;

/// <summary>
/// A reducer, effect or action handler bound to the action type it handles.
/// </summary>
internal interface gh_eval_bho
{
    ActionType ActionType { get; }
}
