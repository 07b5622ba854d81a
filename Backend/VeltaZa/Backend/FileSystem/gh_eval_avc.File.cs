using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using NHibernate;

namespace VeltaZa.Backend.FileSystem;

internal partial class gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a0p, gh_eval_aam
{
    /// <summary>
    /// Waits briefly, regenerates the derived output of an item and refreshes its cached entry.
    /// </summary>
    /// <param name="context">Job context.</param>
    /// <param name="item">File item to process.</param>
    /// <param name="kind">Kind of derived output.</param>
    /// <param name="generation">Generation passed to the regeneration service.</param>
    /// <returns>The number reported by the regeneration service.</returns>
    private async Task<int> RegenerateAsync(gh_eval_bet context, gh_eval_axl item, string kind, gh_eval_a05 generation)
    {
        // Waits 3000 ms first. The delay uses the token taken from the job context, so a cancelled
        // job throws here before anything is regenerated or refreshed.
        await Task.Delay(3000, gh_eval_be0.eval_e(context.eval_e()));
        using var scope = aih.eval_f9();
        var count = await scope.ServiceProvider.GetRequiredService<gh_eval_avb>().eval_a(item, kind, generation, context);
        var cacheKey = new gh_eval_a07();
        cacheKey.eval_c(item);
        // The cached entry is refreshed only after regeneration has finished, so it is built from
        // the new output.
        await aij.eval_a(cacheKey);
        return count;
    }

    /// <summary>
    /// Repairs the stored index state of a file.
    /// </summary>
    /// <param name="context">Job context.</param>
    /// <param name="file">File item to repair.</param>
    /// <param name="source">Origin of the repair request, written to the job log.</param>
    /// <returns>Always 1.</returns>
    private async Task<int> RepairAsync(gh_eval_bet context, gh_eval_axl file, string source)
    {
        context.eval_e().eval_d("Repair source: " + source, null, null, false);

        using var scope = aih.eval_f9();
        var provider = scope.ServiceProvider;
        var reindexService = provider.GetRequiredService<gh_eval_avb>();
        var session = provider.GetRequiredService<ISession>();
        var descriptionService = provider.GetRequiredService<gh_eval_asf>();
        var presentationService = provider.GetRequiredService<gh_eval_at8>();
        var descriptionKey = gh_eval_avv.eval_a(file);
        var presentationId = gh_eval_avv.eval_e(file.Id);

        // Reindexing runs before the two rows below are deleted and rebuilt. A bulk delete for an
        // id with no row affects zero rows and does not fail.
        await reindexService.eval_a(file);
        await session
            .CreateQuery("delete from " + typeof(gh_eval_axe).FullName + " where Id = :id")
            .SetParameter("id", descriptionKey)
            .ExecuteUpdateAsync();
        await session
            .CreateQuery("delete from " + typeof(gh_eval_atp).FullName + " where Id = :id")
            .SetParameter("id", presentationId)
            .ExecuteUpdateAsync();
        // Pending session changes are written before the two services rebuild the deleted entries,
        // so they work from the stored state.
        await session.FlushAsync();

        await descriptionService.eval_a(descriptionKey);
        await presentationService.eval_a(presentationId);
        return 1;
    }

    private static bool IsSameItem(gh_eval_axl candidate, gh_eval_axl item) => candidate.Id == item.Id;

    private static bool IsOtherItemInDirectory(gh_eval_axl candidate, string excludedId, string directory)
        => candidate.Id != excludedId && gh_eval_ac1.eval_f(candidate.Directory, directory);
}
