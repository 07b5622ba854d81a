using System.Collections.Generic;
using System.Threading.Tasks;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// A startup check of the file system (a <c>gh_eval_bgl</c> that the startup-check runner gh_eval_bgn runs after the
/// start): the problems it finds, or null when none.
/// </summary>
internal interface IStartupCheck : gh_eval_bgl
{
    ValueTask<IEnumerable<StartupCheckItem>> GetInvalidIndexReport(IIocResolver ioc);

    async Task<IEnumerable<gh_eval_bgo>> gh_eval_bgl.eval_nd(gh_eval_abb context)
    {
        return await GetInvalidIndexReport(new ServiceProviderIocResolver(context.eval_gg()));
    }
}
