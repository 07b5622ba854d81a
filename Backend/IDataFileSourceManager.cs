/// <summary>
/// The users of the data files (open indexes, caches): lets go of what they hold, before the data directory is cleaned.
/// </summary>
internal interface IDataFileSourceManager
{
    void ReleaseResources();
}
