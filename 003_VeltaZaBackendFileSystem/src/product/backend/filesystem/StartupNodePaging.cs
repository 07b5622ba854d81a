using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

/// <summary>
/// The page of a folder's children (<c>gh_eval_a0l</c>): asked of the start task (<c>gh_eval_b3</c>) once the start has
/// finished.
/// </summary>
internal static class StartupNodePaging
{
    public static async Task<gh_eval_a0h> eval_bsy(this gh_eval_b3 startup, IList<gh_eval_v4> nodes, PageRequest page, bool faceRecognition)
    {
        await startup.eval_b4();
        var size = page.PageSize > 0 ? page.PageSize : nodes.Count;
        return new gh_eval_a0h { Source = new gh_eval_axl { Nodes = nodes.Skip(page.PageIndex * size).Take(size).ToList() } };
    }
}
