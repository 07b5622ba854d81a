/*
 * Sends fetch-history state to every connected SignalR client. Handle registers a single action
 * for WebLoader IO arguments; that action reads the store's current state, picks the entry at the
 * argument's Index and broadcasts it as Fetch/SetupUpdate.
 */
using Microsoft.AspNetCore.SignalR;
using VeltaZa.Backend.FileSystem.Areas.FileSystem;
using VeltaZa.Backend.FileSystem.Areas.FileSystem.Model;
using VeltaZa.Backend.FileSystem.Areas.WebLoader.Model;

namespace VeltaZa.Backend.FileSystem.Areas.WebLoader.Service;

internal class FetchServiceMessageHandler(
    IHubContext<FileSystemClientHub> hubContext,
    IFileSystemStore<FetchHistoryDto> store
) : FileSystemMessageHandler<FetchHistoryDto>(store)
{
    public override IEnumerable<FileSystemAction<FetchHistoryDto>> Handle()
    {
        yield return CreateAction<WebLoaderFileSystemClientFileSystemClientIoArgumentDto>(OnSetupUpdate);
    }

    private void OnSetupUpdate(WebLoaderFileSystemClientFileSystemClientIoArgumentDto argument)
    {
        // The cast requires the injected store to be a FileSystemStore, because GetState is
        // reached through that type.
        var fetchHistoryState = ((FileSystemStore<FetchHistoryDto>)Store).GetState().States[argument.Index];
        hubContext.Clients.All.SendAsync("Fetch/SetupUpdate", fetchHistoryState);
    }
}
