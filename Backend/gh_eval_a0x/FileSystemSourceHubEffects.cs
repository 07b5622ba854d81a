/*
 * Forwards source add and remove actions from the store to every connected SignalR client.
 * GetEffects yields one handler per action type, and each handler calls SendAsync on all clients.
 * A handler sends the affected source, or on a failed removal the source together with the error
 * text. Errors decide whether the add and done-remove handlers send anything at all.
 */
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
    public override IEnumerable<EffectHandler<FileSystemSourceState>> GetEffects()
    {
        yield return a<AddFileSystemSourceAction>(
            (AddFileSystemSourceAction message) =>
            {
                hubContext.Clients.All.SendAsync("Test/Test", new HubMessage<string>("test"));

                // Only an add without an error is sent on the source channel, so clients never see
                // a failed add there.
                if (message.GetError() == null)
                {
                    hubContext.Clients.All.SendAsync(
                        "Source/AddFileSystemSource", 
                        message.GetSource());
                }
            });
        yield return a<FailRemoveFileSystemSourceAction>(
            (FailRemoveFileSystemSourceAction message) =>
            {
                // The pair lets clients match the error text to the source that could not be
                // removed.
                hubContext.Clients.All.SendAsync(
                    "Source/FailRemoveFileSystemSource", 
                    new HubMessagePair<FileSystemSource, string>(
                    message.GetSource(), ExceptionUtil.GetTrueExceptionMessage(message.GetError())));
            });
        yield return a<DoneRemoveFileSystemSourceAction>(
            (DoneRemoveFileSystemSourceAction message) =>
            {
                // A completed removal that still carries an error is not sent to clients.
                if (message.GetError() == null)
                {
                    hubContext.Clients.All.SendAsync(
                        "Source/DoneRemoveFileSystemSource",
                        message.GetSource());
                }
            });
    }
}
