/// <summary>
/// The search controller's result store (gh_eval_au1, ResultStore). Declared nowhere; nothing built reads it yet.
/// </summary>
internal class gh_eval_au1
{
}
