/// <summary>
/// An expression of a parsed query (gh_eval_j0): its items (<see cref="eval_ch"/>).
/// </summary>
internal interface gh_eval_j1
{
    gh_eval_j5[] eval_ch();
}
