using System.IO;
using Lucene.Net.Documents;

namespace VeltaZa.Backend.FileSystem.Impl;

/// <summary>What an index event writes: the entry, to which index, how.</summary>
internal class IndexPayload
{
    public IndexPayload(IndexKey key, IndexOperation operation, FileEntity entity, FileSystemInfo info, string previousId, Document document)
    {
        Key = key;
        Operation = operation;
        Entity = entity;
        Info = info;
        PreviousId = previousId;
        Document = document;
    }

    public IndexKey Key { get; }

    public IndexOperation Operation { get; }

    public FileEntity Entity { get; private set; }

    public FileSystemInfo Info { get; private set; }

    public string PreviousId { get; private set; }

    public Document Document { get; set; }

    public void Assign(FileSystemInfo info, FileEntity entity)
    {
        Info = info;
        Entity = entity;
        PreviousId = null;
        Document = null;
    }
}
