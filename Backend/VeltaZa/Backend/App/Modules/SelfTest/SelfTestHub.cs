/*
 * Lets a SignalR connection join the group for all runs or the group for one run id, and leave
 * that run's group. Group names come from SelfTestHubGroups.
 */
using Microsoft.AspNetCore.SignalR;

namespace VeltaZa.Backend.App.Modules.SelfTest;

internal class SelfTestHub : Hub
{
    public Task SubscribeAllRuns() => Groups.AddToGroupAsync(Context.ConnectionId, SelfTestHubGroups.AllRuns);

    public Task SubscribeRun(string runId) => Groups.AddToGroupAsync(Context.ConnectionId, SelfTestHubGroups.RunPrefix(runId));

    public Task UnsubscribeRun(string runId) => Groups.RemoveFromGroupAsync(Context.ConnectionId, SelfTestHubGroups.RunPrefix(runId));
}
