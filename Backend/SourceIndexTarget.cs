using VeltaZa.eval;

/// <summary>
/// The index a source's documents go to (<c>SourceIndexProvider</c>): the writer host of the file index.
/// </summary>
internal class SourceIndexTarget
{
    public SourceIndexTarget(IndexWriterHost index)
    {
        WriterHost = index;
    }

    public IndexWriterHost WriterHost { get; }
}
