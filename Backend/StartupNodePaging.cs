using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem;
using VeltaZa.Backend.FileSystem.UseCase;

/// <summary>
/// The page of a folder's children (<c>gh_eval_a0l</c>): asked of the start task (<c>IStartupInitializeManager</c>) once the start has
/// finished.
/// </summary>
internal static class StartupNodePaging
{
    public static async Task<SourceTasks> GetNodePageAsync(this IStartupInitializeManager startup, IList<Unit> nodes, PageRequest page, bool faceRecognition)
    {
        await startup.WaitForStartupAsync();
        var size = page.PageSize > 0 ? page.PageSize : nodes.Count;
        return new SourceTasks { Source = new FileSystemSource { Nodes = nodes.Skip(page.PageIndex * size).Take(size).ToList() } };
    }
}
