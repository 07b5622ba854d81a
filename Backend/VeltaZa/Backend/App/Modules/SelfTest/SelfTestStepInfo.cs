/*
 * Records one step's id, title, status and start time. Completion time and message are null by
 * default.
 */
namespace VeltaZa.Backend.App.Modules.SelfTest;

internal class SelfTestStepInfo
{
    public required string StepId { get; set; }
    public required string Title { get; set; }
    public required SelfTestStepStatus Status { get; set; }
    public required DateTime StartedAtUtc { get; set; }
    public DateTime? CompletedAtUtc { get; set; }
    public string? Message { get; set; }
}
