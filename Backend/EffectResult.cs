/// <summary>
/// Holds what an effect yields: one action, an array of actions, or nothing.
/// </summary>
internal class EffectResult
{
    public object Action { get; }
    public object[] Actions { get; set; }
    public EffectResult(object action)
    {
        Action = action;
    }
    public EffectResult(object[] actions)
    {
        Actions = actions;
    }
    public EffectResult()
    {
    }
}
