/*
 * Sends a work item through the classifier decoder in two awaited steps. The second step receives
 * a gh_eval_at4 built from the updated item and the representative decoder's values.
 */
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem.Services.Indexing;

internal sealed class gh_eval_ata : gh_eval_as9
{
    private readonly gh_eval_axl settingsProvider;
    private readonly gh_eval_at8 classifierDecoder;

    public gh_eval_ata(gh_eval_axl settingsProvider, gh_eval_at8 classifierDecoder)
    {
        this.settingsProvider = settingsProvider;
        this.classifierDecoder = classifierDecoder;
    }

    public async Task<gh_eval_atq> eval_mc(
        gh_eval_atq workItem,
        gh_eval_asv representativeDecoder)
    {
        // The result replaces workItem, so the second step sees the updated item.
        workItem = await classifierDecoder.eval_d(settingsProvider, workItem);
        return await classifierDecoder.eval_a(new gh_eval_at4(
            workItem,
            representativeDecoder.eval_b,
            representativeDecoder.a,
            true,
            new gh_eval_pv(representativeDecoder.c)));
    }
}
