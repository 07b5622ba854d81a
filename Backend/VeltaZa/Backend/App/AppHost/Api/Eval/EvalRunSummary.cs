/*
 * Summarizes one run: its id, mode, status, start time and scenario ids.
 */
using VeltaZa.Backend.App.Modules.SelfTest;

namespace VeltaZa.Backend.App.AppHost.Api.Eval;

internal class EvalRunSummary
{
    public required string RunId { get; set; }
    public required SelfTestRunMode Mode { get; set; }
    public required SelfTestRunStatus Status { get; set; }
    public required DateTime StartedAtUtc { get; set; }
    /// <summary>
    /// Stays null until a completion time is set.
    /// </summary>
    public DateTime? CompletedAtUtc { get; set; }
    public required string[] ScenarioIds { get; set; }
}
