using System.Threading.Tasks;

/// <summary>
/// The users of the data files: the file index writes out what it holds (flush and commit) before the data directory is cleaned.
/// </summary>
internal class DataFileSourceManager : IDataFileSourceManager
{
    private readonly gh_eval_pa _index;

    public DataFileSourceManager(gh_eval_pa index)
    {
        _index = index;
    }

    public void ReleaseResources()
    {
        _index.RunAsync(new IndexOperation("ReleaseResources"), new gh_eval_pc { eval_a = true, eval_b = true, eval_e = true }).GetAwaiter().GetResult();
    }
}
