using System.Threading.Tasks;

/// <summary>
/// The database session as the index's metadata sees it: raises the metadata version of a source whose documents changed.
/// </summary>
internal interface IMetadataSession
{
    Task UpdateVersionAsync(string sourceId);
}
