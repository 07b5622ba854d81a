using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using VeltaZa.Backend.FileSystem.Entities;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The versions of the volumes' NTFS indexes in tz_NtfsDatabaseInfo (gh_eval_az1, the entry store the volume index reads
/// its current version from; gh_eval_az0, the store it saves a new version with).
/// </summary>
internal class NtfsDatabaseInfoStore
{
    private readonly ISessionFactory _sessionFactory;

    public NtfsDatabaseInfoStore(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
    }

    /// <summary>The volume's entry: its latest version, none when the volume has no index yet.</summary>
    public gh_eval_azx eval_c(string volumeName)
    {
        using var session = _sessionFactory.OpenSession();
        var info = session.Query<NtfsDatabaseInfo>()
            .Where(row => row.VolumeName == volumeName)
            .OrderByDescending(row => row.Date)
            .FirstOrDefault();
        if (info == null) return null;
        return new gh_eval_azx
        {
            eval_a = new NtfsDatabaseState(info.Id, info.VolumeName, info.Date)
            {
                EntryCount = info.EntryCount, FileCount = info.FileCount, DirectoryCount = info.DirectoryCount
            }
        };
    }

    /// <summary>Saves the version the command holds as its volume's latest.</summary>
    public async Task eval_a(gh_eval_azo command)
    {
        var state = command.GetState();
        using var session = _sessionFactory.OpenSession();
        using var transaction = session.BeginTransaction();
        await session.SaveOrUpdateAsync(new NtfsDatabaseInfo
        {
            Id = state.Id, VolumeName = state.VolumeName, Date = state.Date,
            EntryCount = state.EntryCount, FileCount = state.FileCount, DirectoryCount = state.DirectoryCount
        });
        await transaction.CommitAsync();
    }
}
