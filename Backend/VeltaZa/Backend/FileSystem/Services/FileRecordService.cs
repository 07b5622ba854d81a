using System.Threading;
using System.Threading.Tasks;
using NHibernate;

namespace VeltaZa.Backend.FileSystem.Services;

/// <summary>The rows of tz_FileSystem (the file entity <c>EntityFileSystem</c>) as a whole.</summary>
internal class FileRecordService
{
    private readonly ISessionFactory _sessionFactory;

    public FileRecordService(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
    }

    /// <summary>Deletes the rows of a source's path that another row of the same path, set up later, stands for.</summary>
    public async Task<int> DeleteDuplicateRecordsAsync(CancellationToken cancellationToken)
    {
        using var session = _sessionFactory.OpenStatelessSession();
        return await session.CreateSQLQuery("delete from \"tz_FileSystem\" a using \"tz_FileSystem\" b where a.\"SourceId\" = b.\"SourceId\" and a.\"Path\" = b.\"Path\" "
                                            + "and (a.\"SetupAtUtc\" < b.\"SetupAtUtc\" or a.\"SetupAtUtc\" = b.\"SetupAtUtc\" and a.\"Id\" < b.\"Id\")")
            .ExecuteUpdateAsync(cancellationToken);
    }
}
