/*
 * Optionally logs a reason, then awaits a further step only when the file at eh.eval_h exists.
 */
using Microsoft.Extensions.Logging;
using System.IO;
using System.Threading.Tasks;

namespace VeltaZa.Backend.Startup;

internal partial class gh_eval_bdb
{
    async Task eval_a(string reason = null)
    {
        if (reason != null)
            ce.LogInformation(co+" ShutdownOrFindKillByFind {reason}", reason);
        // Without that file the method completes with no further work.
        if (File.Exists(eh.eval_h))
        {
            await eh.eval_l.eval_d();
        }
    }
}
