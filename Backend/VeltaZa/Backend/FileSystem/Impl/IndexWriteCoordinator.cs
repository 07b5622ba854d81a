using Lucene.Net.Index;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Writes the payloads of index events through a writer, each entry under its id.</summary>
internal class IndexWriteCoordinator
{
    private readonly EntryAdapter _adapter;

    public IndexWriteCoordinator(EntryAdapter adapter)
    {
        _adapter = adapter;
    }

    public void Write(IndexWriter writer, IndexPayload payload)
    {
        if (payload.Entity?.Id == null)
        {
            return;
        }

        var document = payload.Document ?? _adapter.ToDocument(payload.Entity);
        writer.UpdateDocument(new Term("Id", payload.Entity.Id), document);
    }
}
