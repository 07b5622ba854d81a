/*
 * Reports one scenario's status and timing along with its steps. Completion time and message stay
 * null until set, and Steps starts as an empty list.
 */
namespace VeltaZa.Backend.App.Modules.SelfTest;

internal class SelfTestScenarioInfoProgressUpdate
{
    public required string ScenarioId { get; set; }
    public required string DisplayName { get; set; }
    public required SelfTestScenarioStatus Status { get; set; }
    public required DateTime StartedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public string? Message { get; set; }
    public List<SelfTestStepInfo> Steps { get; set; } = new();
}
