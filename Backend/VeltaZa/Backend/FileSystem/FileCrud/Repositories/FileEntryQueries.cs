/*
 * Queries file-system entities through NHibernate, using LINQ over a wrapped session in some
 * methods and hand-built HQL in others. Directory scoping always comes from the dialect's
 * UnderDirectoryPattern. Instance members reach the dialect through the stored field, and static
 * members take it as an argument. CreateQuery is the shared builder behind the descendant counts
 * and page listing. It can resume after a numeric last id, and the count methods return 0 when the
 * query fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Collections.Pooled;
using NHibernate;
using NHibernate.Linq;

namespace VeltaZa.Backend.FileSystem.FileCrud.Repositories;

internal class FileEntryQueries
{
    /// <summary>
    /// Set once by the constructor and used by every instance method that builds a directory
    /// pattern.
    /// </summary>
    private ISqlDialect pathHelper;

    public FileEntryQueries(ISqlDialect helper)
    {
       pathHelper = helper;
    }

    public static IEnumerable<EntityFileSystem> GetFiles(FileEntryReference[] items, NHibernate.IStatelessSession session)
    {
        return SelectFiles(items);
    }

    public static async Task<IList<EntityFileSystem>> GetFilesAsync(FileEntryReference[] items, NHibernate.IStatelessSession session)
    {
        var ids = items.Select(f => f.FileId);
        return await session.CreateQuery("from " + typeof(EntityFileSystem).FullName + " where Id in (:ids)")
            .SetParameterList("ids", ids)
            .ListAsync<EntityFileSystem>();
    }

    public static IEnumerable<EntityFileSystem> SelectFiles(IList<FileEntryReference> items)
    {
        // Enumerates lazily and skips references whose File is null, so the result can be shorter
        // than items.
        return items.Where(f => f.File is not null).Select(f => f.File);
    }

    public IQueryable<EntityFileSystem> WhereUnderDirectory(IQueryable<EntityFileSystem> query, string directory)
    {
        var directoryLike = pathHelper.UnderDirectoryPattern(directory);
        // Filters on Path, not Directory as QueryInDirectory does, so it matches entries whose own
        // path begins with the pattern.
        return query.Where(change => change.Path.StartsWith(directoryLike));
    }

    public static async Task<List<EntityFileSystem>> GetByIdsAsync(Priravio.Data.ISession session, IEnumerable<string> paths)
    {
        return await session.Query<EntityFileSystem>()
            .Where(x => paths.Contains(x.Id))
            .ToListAsync();
    }

    public static async Task<IList<EntityFileSystem>> GetByPathsAsync<T>(Priravio.Data.ISession session, IEnumerable<T> paths) where T : IFileObject
    {
        return await GetByPathsAsync(session, paths.Select(p => p.Path));
    }

    public static async Task<IList<EntityFileSystem>> GetByPathsAsync(Priravio.Data.ISession session, IEnumerable<string> paths)
    {
        var query = session.CreateQuery("FROM " + typeof(EntityFileSystem).FullName + " where Path IN (:paths)");
        // The pooled list is disposed only after the awaited query completes, so its buffer stays
        // valid while the parameter list is in use.
        using (var pathList = paths.ToPooledList())
        {
            query.SetParameterList("paths", pathList);
            return await query.ListAsync<EntityFileSystem>();
        }
    }

    public async Task<int> CountInDirectoryAsync(string directory, Priravio.Data.ISession session)
    {
        // Reuses the static builder with this instance's dialect; no other filter is applied.
        return await QueryInDirectory(directory, session, pathHelper).CountAsync().ConfigureAwait(false);
    }

    public static async Task<(IQueryable<EntityFileSystem> query, int count)> QueryWithCountAsync(string directory,
        Priravio.Data.ISession session, ISqlDialect helper, Expression<Func<EntityFileSystem, bool>> filter = null)
    {
        var query = QueryInDirectory(directory, session, helper, filter);
        // The count runs immediately, while the returned query stays unexecuted so the caller can
        // page or project it later.
        int count = await query.CountAsync().ConfigureAwait(false);
        return (query, count);
    }


    public static IQueryable<EntityFileSystem> QueryInDirectory(string directory,
        Priravio.Data.ISession session, ISqlDialect helper, Expression<Func<EntityFileSystem, bool>> filter = null)
    {
        var query = session.Query<EntityFileSystem>();

        if (filter != null)
        {
            query = query.Where(filter);
        }

        var directoryLike = helper.UnderDirectoryPattern(directory);
        // Any extra filter has already been applied above, so both conditions hold together.
        return query.Where(x => x.Directory.StartsWith(directoryLike));
    }

    public static IQueryable<EntityFileSystem> QueryWithoutDirectory(Priravio.Data.ISession session)
    {
        return session.Query<EntityFileSystem>().Where(x => x.Directory == null);
    }

    public static IQueryable<EntityFileSystem> QueryDirectChildren(string directory,
        Priravio.Data.ISession session)
    {
        // Exact equality means only entries one level below directory are matched, unlike the
        // prefix match in QueryInDirectory.
        return session.Query<EntityFileSystem>().Where(x => x.Directory == directory);
    }

    public async ValueTask<int> CountDescendantsAsync(string directory,
        Priravio.Data.ISession session)
    {
        try
        {
            // Passing true for paggingClause drops the ORDER BY, which a count does not need. The
            // 120-second timeout and the catch below turn any failure into a count of 0.
            return (int)await CreateQuery(directory, null, session, selectClause: "select count(a.Id)",
                    paggingClause: true)
                .SetTimeout(120).UniqueResultAsync<long>();
        }
        catch (Exception)
        {
            return 0;
        }
    }

    public ValueTask<int> CountFromAsync(FileSystemSource entry, string lastFileId,
       NHibernate.IStatelessSession statelessSession)
    {
        // Both NHibernate session overloads only wrap their session and delegate to the
        // Priravio.Data.ISession overload.
        return CountFromAsync(entry, lastFileId, SessionWrapperFactory.WrapStateless(statelessSession));
    }

    public ValueTask<int> CountFromAsync(FileSystemSource entry, string lastFileId,
        NHibernate.ISession nhSession)
    {
        return CountFromAsync(entry, lastFileId, SessionWrapperFactory.WrapSession(nhSession));
    }

    public async ValueTask<int> CountFromAsync(FileSystemSource entry, string lastFileId,
        Priravio.Data.ISession session)
    {
        try
        {
            // A non-numeric lastFileId makes int.Parse throw inside CreateQuery, and the catch
            // turns that into 0 as well.
            return (int)await CreateQuery(entry.Directory, lastFileId, session, selectClause: "select count(a.Id)",
                    paggingClause: true)
                .SetTimeout(120).UniqueResultAsync<long>();
        }
        catch (Exception)
        {
            return 0;
        }
    }

    public Task<IList<EntityFileSystem>> ListPageAsync(in FileSystemSource entry, in string lastFileId, in Priravio.Data.ISession session,
        in int pageSize)
    {
        // LockMode.None on alias "a" keeps the page read from taking row locks, and SetMaxResults
        // caps the rows per call at pageSize.
        return CreatePageQuery(entry, lastFileId,
                session)
            .SetLockMode("a", LockMode.None)
            .SetMaxResults(pageSize)
            .ListAsync<EntityFileSystem>();
    }

    private NHibernate.IQuery CreatePageQuery(FileSystemSource entry, string lastFileId,
        Priravio.Data.ISession session)
    {
        return CreateQuery(entry.Directory, lastFileId, session, selectClause: null, paggingClause: false);
    }

    private NHibernate.IQuery CreateQuery(string directory, string lastFileId,
        Priravio.Data.ISession session, string selectClause, bool paggingClause)
    {
        // Matches the directory entry itself by exact Path, plus every entry whose Directory is
        // LIKE the dialect's pattern.
        var hql =
            $"from {typeof(EntityFileSystem).FullName} a where (a.Path = :directory or a.Directory like :directoryLike) ";

        if (selectClause is not null)
        {
            hql = $"{selectClause} {hql}";
        }
        else
        {
            // Without a custom select clause the query projects the whole entity under alias "a".
            hql = $" select a {hql}";
        }

        // The order is applied only when paggingClause is false, meaning only for page listing.
        var orderBy = paggingClause ? "" : "order by length(a.Id) desc,a.Id";
        var directoryLike = pathHelper.UnderDirectoryPattern(directory);

        if (lastFileId is null)
        {
            return session.CreateQuery($"{hql} {orderBy}")
                .SetParameter("directory", directory)
                .SetParameter("directoryLike", directoryLike);
        }

        // Continues after lastFileId by comparing Ids first by length and then numerically. For
        // lastFileId "42" (length 2, value 42), "100" passes on length, "43" passes on value, and
        // "41" is excluded.
        return session.CreateQuery($"{hql} " +
                               $"and (length(a.Id) > :lastFileIdLength or ( length(a.Id) = :lastFileIdLength " +
                               $"and cast(a.Id as int) > :lastFileIdInt)) {orderBy}")
            .SetParameter("directory", directory)
            .SetParameter("directoryLike", directoryLike)
            .SetParameter("lastFileIdLength", lastFileId.Length)
            .SetParameter("lastFileIdInt", int.Parse(lastFileId));
    }
}
