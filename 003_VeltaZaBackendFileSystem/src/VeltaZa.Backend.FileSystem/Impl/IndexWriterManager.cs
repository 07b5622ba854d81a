using Lucene.Net.Index;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The writers of the index (the writer host <c>gh_eval_pa</c>).</summary>
internal class IndexWriterManager
{
    public IndexWriterManager(gh_eval_pa host)
    {
        Host = host;
    }

    public gh_eval_pa Host { get; }

    public IndexWriter AcquireWriter(IndexKey key) => Host.Writer;
}
