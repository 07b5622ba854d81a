/*
 * Resolves a query's text through the injected resolver only when its search mode value is 8192,
 * wrapping any result with the query.
 */
using VeltaZa.Backend.FileSystem.Contracts.Model.Generic;
using VeltaZa.Backend.Search.Contracts.Model.Generic;

namespace VeltaZa.Backend.FileSystem.Evaluation;

internal class SearchModeRunner : gh_eval_ari, IDisposable, gh_eval_aam {
    private gh_eval_fx _resolver;
    
    public SearchModeRunner(gh_eval_fx resolver) {
        _resolver = resolver;
    }
    
    public async ValueTask<gh_eval_j5?> kq(gh_eval_j5 query, gh_eval_arl context, gh_eval_arm options) {
        gh_eval_fy b = null;
        if ((int)query.SearchMode is 8192) {
            b = await _resolver.eval_a(query.Text);
        }

        // Any other mode, or a null lookup, returns null.
        return b == null ? null : new gh_eval_ke(b, (gh_eval_ju)query);
    }

    public void Dispose() { }
}
