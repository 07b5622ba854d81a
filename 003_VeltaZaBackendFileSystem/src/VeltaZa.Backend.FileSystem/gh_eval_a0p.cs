using System.Threading.Tasks;

/// <summary>
/// The sources' setup queue: queues a source (indexed folder) to be removed (<c>eval_mw</c>) or its setup to be
/// retried (<c>eval_mv</c>).
/// </summary>
internal interface gh_eval_a0p
{
    Task eval_mw(gh_eval_axl source, gh_eval_abb context);

    Task eval_mv(gh_eval_axl source, gh_eval_abb context);
}
