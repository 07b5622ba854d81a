using Lucene.Net.Documents;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>Makes the index document of an entry, with the fields of the file index (Id, SourceId, Path, Name).</summary>
internal class EntryAdapter
{
    public Document ToDocument(FileEntity entity)
    {
        var document = new Document
        {
            new StringField("Id", entity.Id, Field.Store.YES),
            new TextField("Path", entity.Path, Field.Store.YES),
            new TextField("Name", entity.Name, Field.Store.YES),
            new StringField("Type", entity.IsDirectory ? "Directory" : "File", Field.Store.YES),
            new Int64Field("Size", entity.Size, Field.Store.YES),
            new Int64Field("Modified", entity.LastWriteTimeUtc.Ticks, Field.Store.YES)
        };
        if (entity.SourceId != null)
        {
            document.Add(new StringField("SourceId", entity.SourceId, Field.Store.NO));
        }

        return document;
    }
}
