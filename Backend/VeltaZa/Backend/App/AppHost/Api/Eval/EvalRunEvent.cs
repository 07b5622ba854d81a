/*
 * Describes one named event in a run, identified by run id and time, and fixed once created
 * through init-only setters.
 */
using VeltaZa.Backend.App.Modules.SelfTest;

namespace VeltaZa.Backend.App.AppHost.Api.Eval;

internal class EvalRunEvent
{
    public required string EventName { get; init; }
    public required string RunId { get; init; }
    public required DateTime TimestampUtc { get; init; }
    /// <summary>
    /// Each status, id and message is optional, set per event.
    /// </summary>
    public SelfTestRunStatus? RunStatus { get; init; }
    public SelfTestScenarioStatus? ScenarioStatus { get; init; }
    public SelfTestStepStatus? StepStatus { get; init; }
    public string? ScenarioId { get; init; }
    public string? StepId { get; init; }
    public string? Message { get; init; }
}
