namespace PelreTor.Redux;

/// <summary>
/// Detail of a state difference (<see cref="gh_eval_bg7"/>).
/// </summary>
internal interface IStateDifferenceDetail
{
}
