using System.Threading.Tasks;
using VeltaZa.eval;

/// <summary>
/// The users of the data files: the file index writes out what it holds (flush and commit) before the data directory is cleaned.
/// </summary>
internal class DataFileSourceManager : IDataFileSourceManager
{
    private readonly IndexWriterHost _index;

    public DataFileSourceManager(IndexWriterHost index)
    {
        _index = index;
    }

    public void ReleaseResources()
    {
        _index.RunAsync(new IndexOperation("ReleaseResources"), new IndexWriteOptions { TriggerMerge = true, ApplyAllDeletes = true, Commit = true }).GetAwaiter().GetResult();
    }
}
