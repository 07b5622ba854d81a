/// <summary>
/// The GPU info service (<see cref="gh_eval_anx"/>): the GPU the AI setting names, and its trial inference.
/// </summary>
internal interface gh_eval_anw
{
}
