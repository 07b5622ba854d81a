/*
 * Sends each progress event under the caller's method name, first to its run's group and then to
 * the all-runs group.
 */
using Microsoft.AspNetCore.SignalR;
using VeltaZa.Backend.App.Modules.SelfTest.Runtime;

namespace VeltaZa.Backend.App.Modules.SelfTest;

internal class SelfTestProgressPublisher
{
    private readonly IHubContext<SelfTestHub> _hubContext;

    public SelfTestProgressPublisher(IHubContext<SelfTestHub> hubContext)
    {
        _hubContext = hubContext;
    }

    public async Task PublishAsync(string methodName, SelfTestProgressEvent evt)
    {
        // The sends are awaited in order, so if this one throws, the all-runs group gets nothing.
        await _hubContext.Clients.Group(SelfTestHubGroups.RunPrefix(evt.RunId)).SendAsync(methodName, evt);
        await _hubContext.Clients.Group(SelfTestHubGroups.AllRuns).SendAsync(methodName, evt);
    }
}
