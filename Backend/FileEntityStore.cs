using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;
using VeltaZa.Backend.FileSystem;

/// <summary>
/// The file entries store the search result composer (gpm.cs SearchResultComposer) completes its hits from: the rows
/// tz_FileSystem holds for the given paths. The search controller takes it too (its _faceSearch; it calls none of its members).
/// </summary>
internal class FileEntityStore
{
    private readonly ISessionFactory _sessionFactory;

    public FileEntityStore(ISessionFactory sessionFactory)
    {
        _sessionFactory = sessionFactory;
    }

    public async Task<IList<EntityFileSystem>> GetByPathsAsync(IEnumerable<string> paths)
    {
        string[] wanted = paths.Distinct().ToArray();
        using IStatelessSession session = _sessionFactory.OpenStatelessSession();
        return await session.Query<EntityFileSystem>().Where(entry => wanted.Contains(entry.Path)).ToListAsync();
    }
}
