/// <summary>
/// Looks up a gh_eval_bax for the context and, if one exists, calls eval_af on each item of its
/// eval_g array, in order.
/// </summary>
internal class ModelsInitializer : gh_eval_au3
{
    public void ob(gh_eval_au0 context, gh_eval_lk arguments)
    {
        gh_eval_bax model = gh_eval_ba1.eval_a(context);
        if (model == null)
        {
            return;
        }
        gh_eval_i9[] parts = model.eval_g();
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].eval_af();
        }
    }
}
