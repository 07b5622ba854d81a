using System;
using System.Threading.Tasks;

/// <summary>
/// Raises the metadata version of a source (its row's modification time) after its documents in the index changed, so
/// readers of the sources see the change. A source with no row is left alone.
/// </summary>
internal static class MetadataVersionUpdater
{
    public static Task<int> UpdateAsync(IMetadataSession session, string sourceId)
    {
        return session.CreateQuery("update FileSystemSource set ModifiedAtUtc = :now where Id = :id")
            .SetParameter("now", DateTime.UtcNow)
            .SetParameter("id", sourceId)
            .ExecuteUpdateAsync();
    }
}
