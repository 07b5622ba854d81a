/*
 * Holds one timestamped log message with its level, optionally tied to one scenario.
 */
namespace VeltaZa.Backend.App.AppHost.Api.Eval;

internal class EvalLogEntry
{
    public required DateTime TimestampUtc { get; set; }
    public required string Level { get; set; }
    public required string Message { get; set; }
    public string? ScenarioId { get; set; }
}
