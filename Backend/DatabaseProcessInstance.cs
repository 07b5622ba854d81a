using System.Diagnostics;

/// <summary>
/// A running database server process found by <see cref="DatabaseProcessController"/>, with the path of its program.
/// </summary>
internal class DatabaseProcessInstance
{
    public readonly Process Process;

    public readonly string ExecutablePath;

    public DatabaseProcessInstance(Process process, string path)
    {
        Process = process;
        ExecutablePath = path;
    }
}
