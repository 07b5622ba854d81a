namespace VeltaZa;

/// <summary>
/// A file kept in versions (gh_eval_gj): a row of tz_FileSystem.
/// </summary>
internal interface IVersionedFile
{
}
