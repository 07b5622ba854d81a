/// <summary>
/// Holds one task id, null until set despite its non-nullable type.
/// </summary>
internal class TaskInput
{
    public string TaskId { get; set; } = null!;
}
