namespace Priravio.Startup;

/// <summary>
/// The startup service BackendServicesModule registers (gh_eval_bq); nothing of the first commit calls a member of it.
/// </summary>
internal interface gh_eval_bg
{
}
