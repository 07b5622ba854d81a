/// <summary>
/// Describes the runtime environment of the server.
/// </summary>
/// <param name="IsServerGC">Whether server garbage collection is enabled.</param>
/// <param name="ProcessorCount">The number of processors.</param>
/// <param name="MachineName">The machine name.</param>
internal record ServerRuntimeInfo(bool IsServerGC, int ProcessorCount, string MachineName)
{
    /// <summary>
    /// Unlike the record's default, this omits the type name and prints just the three members in
    /// braces.
    /// </summary>
    public override string ToString()
    {
        return $"{{ IsServerGC = {IsServerGC}, ProcessorCount = {ProcessorCount}, MachineName = {MachineName} }}";
    }
}
