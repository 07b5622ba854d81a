using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR;
using Priravio;
using Priravio.Internal;
using VeltaZa.Backend.FileSystem;

namespace gh_eval_a0x;

internal class FileSystemSourceHubEffects(
    IHubContext<AutoStartupHub> hubContext, 
    IStore<FileSystemSourceState> bus) : EffectsBase<FileSystemSourceState>(
        bus) 
{
    public override IEnumerable<EffectHandler<FileSystemSourceState>> eval_dn()
    {
        yield return a<AddFileSystemSourceAction>(
            (AddFileSystemSourceAction message) =>
            {
                hubContext.Clients.All.SendAsync("Test/Test", new HubMessage<string>("test"));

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
                    new HubMessagePair<FileSystemSource, string>(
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
