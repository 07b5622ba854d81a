using System.Threading.Tasks;
using Priravio.Collections.Pagination;
using VeltaZa;
using VeltaZa.Backend.FileSystem;
using VeltaZa.FileSystem.Searching;

/// <summary>
/// The search result composer's (gpm.cs SearchResultComposer) rules: whether a context lets hits be completed from the
/// file store, where the paging of a page of hits stopped (a first search: nowhere), and a hit as a search result (with the file's dates and size when it is
/// completed, its name, place and score alone when not).
/// </summary>
internal static class gh_eval_az4
{
    public static bool eval_b(gh_eval_arb context)
    {
        return context != null;
    }

    public static SearchPagingState eval_a(gh_eval_ab8<FileSearchResult> page, gh_eval_arb context)
    {
        return new SearchPagingState();
    }

    public static Task<gh_eval_aup> eval_a(FileSearchResult hit, gh_eval_au0 options, gh_eval_lk searchContext,
        FileTextReader resultFactory, gh_eval_az6 resultHelper, bool lightweight)
    {
        gh_eval_aup result = !lightweight && hit.b is IFileObject file
            ? new gh_eval_aup(file, hit.c, null, hit.d)
            : new gh_eval_aup(hit.b, hit.c, null, hit.d);
        return Task.FromResult(result);
    }
}
