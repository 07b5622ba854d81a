using System.Diagnostics;

/// <summary>
/// A running database server process found by <see cref="DatabaseProcessController"/>, with the path of its program.
/// </summary>
internal class gh_eval_bdn
{
    public readonly Process eval_a;

    public readonly string b;

    public gh_eval_bdn(Process process, string path)
    {
        eval_a = process;
        b = path;
    }
}
