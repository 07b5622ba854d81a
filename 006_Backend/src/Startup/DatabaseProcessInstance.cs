using System.Diagnostics;

/// <summary>
/// A running database server process found by <see cref="DatabaseProcessController"/>, with the path of its program.
/// </summary>
internal class DatabaseProcessInstance
{
    public readonly Process eval_a;

    public readonly string b;

    public DatabaseProcessInstance(Process process, string path)
    {
        eval_a = process;
        b = path;
    }
}
