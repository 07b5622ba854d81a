using System;
using System.Threading;
using System.Threading.Tasks;
using NHibernate;

namespace VeltaZa.Backend.FileSystem;

/// <summary>
/// The ids of the changes (<c>gh_eval_a31</c>, the id sequence of tz_FileSystemChange, as the table id generators of 041
/// <c>gh_eval_mw</c> do it): after <see cref="InitializeAsync"/> it goes on 1000 above the largest stored id.
/// </summary>
internal sealed class FileSystemChangeIdSequence
{
    public const string TableName = "tz_FileSystemChange";

    private long _currentId;

    private bool _initialized;

    public async Task InitializeAsync(ISessionFactory sessionFactory)
    {
        using var session = sessionFactory.OpenSession();
        var max = await session.CreateSQLQuery($"select \"Id\" from \"{TableName}\" order by \"Id\" desc LIMIT 1").UniqueResultAsync();
        Start(max == null ? 0L : Convert.ToInt64(max));
    }

    /// <summary>Goes on 1000 above <paramref name="lastStoredId"/>, the largest stored id.</summary>
    public void Start(long lastStoredId)
    {
        Interlocked.Exchange(ref _currentId, lastStoredId + 1000);
        _initialized = true;
    }

    public bool IsStarted => _initialized;

    public long b()
    {
        if (!_initialized)
        {
            throw new InvalidOperationException("id sequence not initialized");
        }

        return Interlocked.Increment(ref _currentId);
    }
}
