/// <summary>
/// Pairs a job's running Task with the descriptor it was started from.
/// </summary>
internal class RunningJob
{
    public Task Task { get; set; }

    public JobDescriptor Descriptor { get; set; }
}
