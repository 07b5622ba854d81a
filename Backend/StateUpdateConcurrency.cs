/// <summary>
/// How a state update (<see cref="StateUpdate"/>) is applied: <c>a</c> reduces once on the current state,
/// <c>eval_b</c> replays the update on the newest state when a concurrent update changed the version.
/// </summary>
internal enum StateUpdateConcurrency
{
    a = 0,
    eval_b = 1
}
