/// <summary>
/// The search controller's vector store (gh_eval_avr). Declared nowhere; the controller calls none of its members.
/// </summary>
internal class gh_eval_avr
{
}
