/*
 * Builds the SignalR group names that the hub and publisher share.
 */
namespace VeltaZa.Backend.App.Modules.SelfTest;

internal static class SelfTestHubGroups
{
    public const string AllRuns = "self-test/all";

    public static string RunPrefix(string runId) => $"self-test/run/{runId}";
}
