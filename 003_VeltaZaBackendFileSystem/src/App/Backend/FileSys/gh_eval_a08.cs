using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR;
using Priravio;

namespace gh_eval_a0x;

internal class gh_eval_a08(
    IHubContext<gh_eval_a9> hubContext, 
    gh_eval_bhz<gh_eval_a1a> bus) : gh_eval_bg0<gh_eval_a1a>(
        bus) 
{
    public override IEnumerable<gh_eval_bgz<gh_eval_a1a>> eval_dn()
    {
        yield return a<gh_eval_a04>(
            (gh_eval_a04 message) =>
            {
                hubContext.Clients.All.SendAsync("Test/Test", new gh_eval_aql<string>("test"));

                if (message.eval_mz() == null)
                {
                    hubContext.Clients.All.SendAsync(
                        "Source/AddFileSystemSource", 
                        message.eval_f());
                }
            });
        yield return a<gh_eval_a06>(
            (gh_eval_a06 message) =>
            {
                hubContext.Clients.All.SendAsync(
                    "Source/FailRemoveFileSystemSource", 
                    new gh_eval_aqm<gh_eval_axl, string>(
                    message.eval_d(), gh_eval_y0.eval_b(message.eval_c())));
            });
        yield return a<gh_eval_a07>(
            (gh_eval_a07 message) =>
            {
                if (message.eval_c() == null)
                {
                    hubContext.Clients.All.SendAsync(
                        "Source/DoneRemoveFileSystemSource",
                        message.eval_d());
                }
            });
    }
}
