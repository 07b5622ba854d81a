using Lucene.Net.Index;
using VeltaZa.eval;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>The writers of the index (the writer host <c>IndexWriterHost</c>).</summary>
internal class IndexWriterManager
{
    public IndexWriterManager(IndexWriterHost host)
    {
        Host = host;
    }

    public IndexWriterHost Host { get; }

    public IndexWriter AcquireWriter(IndexKey key) => Host.Writer;
}
