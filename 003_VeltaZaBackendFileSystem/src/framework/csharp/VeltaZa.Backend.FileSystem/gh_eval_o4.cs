namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// Base of the file records of the volume index (gh_eval_a17): the row id and the source the record belongs to.
/// </summary>
internal abstract class gh_eval_o4
{
    public string Id { get; set; }

    public string SourceId { get; set; }

    /// <summary>The record's id.</summary>
    public string eval_d() => Id;
}
