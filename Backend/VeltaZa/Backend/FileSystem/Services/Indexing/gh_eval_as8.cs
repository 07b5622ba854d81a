/*
 * Holds a discovery provider and passes it, together with the given root, queue and processors, to
 * gh_eval_as2.eval_a, returning that task directly.
 */
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Services.Indexing;

internal sealed class gh_eval_as8 : gh_eval_as7
{
    private readonly gh_eval_a5t discoveryProvider;

    public gh_eval_as8(gh_eval_a5t discoveryProvider)
    {
        this.discoveryProvider = discoveryProvider;
    }

    public Task<gh_eval_asv> eval_mb(
        gh_eval_asu<gh_eval_awk> root,
        gh_eval_asq<gh_eval_ar3<gh_eval_awk, gh_eval_ar1>, gh_eval_aua> queue,
        gh_eval_el<gh_eval_aua>[] processors)
    {
        return gh_eval_as2.eval_a(root, queue, discoveryProvider, processors);
    }
}
