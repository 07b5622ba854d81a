using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR;
using Priravio;
using Priravio.Internal;
using VeltaZa.Backend.FileSystem;

namespace gh_eval_a0x;

internal class gh_eval_a08(
    IHubContext<gh_eval_a9> hubContext, 
    gh_eval_bhz<FileSystemSourceState> bus) : gh_eval_bg0<FileSystemSourceState>(
        bus) 
{
    public override IEnumerable<gh_eval_bgz<FileSystemSourceState>> eval_dn()
    {
        yield return a<AddFileSystemSourceAction>(
            (AddFileSystemSourceAction message) =>
            {
                hubContext.Clients.All.SendAsync("Test/Test", new gh_eval_aql<string>("test"));

                if (message.eval_mz() == null)
                {
                    hubContext.Clients.All.SendAsync(
                        "Source/AddFileSystemSource", 
                        message.eval_f());
                }
            });
        yield return a<FailRemoveFileSystemSourceAction>(
            (FailRemoveFileSystemSourceAction message) =>
            {
                hubContext.Clients.All.SendAsync(
                    "Source/FailRemoveFileSystemSource", 
                    new gh_eval_aqm<FileSystemSource, string>(
                    message.eval_d(), ExceptionUtil.eval_b(message.eval_c())));
            });
        yield return a<DoneRemoveFileSystemSourceAction>(
            (DoneRemoveFileSystemSourceAction message) =>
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
