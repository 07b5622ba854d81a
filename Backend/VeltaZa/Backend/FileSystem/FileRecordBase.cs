namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Base of the file records of the volume index (UsnRecordListItem): the row id and the source the record belongs to.
/// </summary>
internal abstract class FileRecordBase
{
    public string Id { get; set; }

    public string SourceId { get; set; }

    /// <summary>The record's id.</summary>
    public string GetId() => Id;
}
