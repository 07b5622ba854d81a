/// <summary>
/// A startup service that BackendServicesModule registers as <see cref="Priravio.Startup.gh_eval_bg"/>; nothing of the
/// first commit calls a member of it.
/// </summary>
internal class gh_eval_bq : Priravio.Startup.gh_eval_bg
{
}
