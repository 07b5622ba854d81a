namespace VeltaZa.Backend.App.AppHost.Api.Eval;

internal class EvalRunEvent
{
    public required string EventName { get; init; }
    public required string RunId { get; init; }
    public required DateTime TimestampUtc { get; init; }
    public gh_eval_aor? RunStatus { get; init; }
    public gh_eval_aos? ScenarioStatus { get; init; }
    public gh_eval_aot? StepStatus { get; init; }
    public string? ScenarioId { get; init; }
    public string? StepId { get; init; }
    public string? Message { get; init; }
}
