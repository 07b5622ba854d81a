/// <summary>
/// A configuration service BackendServicesModule registers (named there under Priravio.Configuration, a namespace that
/// would hide NHibernate's Configuration from the Priravio parts); nothing of the first commit calls a member of it.
/// </summary>
internal class gh_eval_adi
{
}
