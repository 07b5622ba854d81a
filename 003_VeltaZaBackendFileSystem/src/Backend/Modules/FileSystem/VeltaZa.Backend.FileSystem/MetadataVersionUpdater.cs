using System.Threading.Tasks;

/// <summary>
/// Raises the metadata version of a source after its documents in the index changed, so readers of the metadata see it.
/// </summary>
internal static class MetadataVersionUpdater
{
    public static Task UpdateAsync(IMetadataSession session, string sourceId)
    {
        return session.UpdateVersionAsync(sourceId);
    }
}
