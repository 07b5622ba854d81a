/*
 * Waits for all searches of a cancelled batch to settle, then tells every connected SignalR
 * client, with any failure text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.SignalR;
using VeltaZa.Backend.Core;
using VeltaZa.Backend.Common;
using VeltaZa.Backend.Hubs;
using VeltaZa.Backend.Common.Extensions;

namespace VeltaZa.Backend.Application.SearchApp.Parallels;

internal partial class SearchController
{
    private async Task NotifySearchCancelledAsync(object state, string fileType)
    {
        using var scope = _serviceProvider.CreateScope();
        var hub = scope.GetService<IHubContext<ClientHub>>();
        // The state must be a PendingSearch, or this cast throws.
        var pending = (PendingSearch)state;
        Exception ex = null;
        try
        {
            // WhenAll rethrows when any search faulted or was cancelled, so that message becomes
            // Error; otherwise Error stays null.
            await Task.WhenAll(pending.Searches.Select(h => h.Task));
        }
        catch (Exception e)
        {
            ex = e;
        }
        await hub.Clients.All.SendAsync("CancelSearch", new { FileType = fileType, Message = "已取消", Error = ex?.Message });
    }
}
