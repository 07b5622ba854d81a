/*
 * Read-only NHibernate repository for Source entities that adds a lookup for any enabled source.
 */
using NHibernate;
using Priravio.Data.NHibernate;
using VeltaZa.Backend.FileSystem.Domain.Model;
using VeltaZa.Backend.FileSystem.Domain.SourceAggregate;

namespace VeltaZa.Backend.FileSystem.Data.NHibernate;

public partial class NHibernateSourceRepository(INHibernateSession session) :
    NHibernateReadOnlyRepository<Source, long>(session), ISourceRepository
{
    /// <summary>
    /// Only testing use
    /// </summary>
    public Task<Source?> FindAnySource(CancellationToken cancellationToken)
    {
        // Take(1) limits the query to one row, so SingleOrDefaultAsync returns null when no source
        // is enabled. With no ordering, which enabled source comes back is not fixed.
        return Session.DbSession.QueryOver<Source>()
            .Where(x => x.IsEnable)
            .Take(1)
            .SingleOrDefaultAsync<Source>(cancellationToken);
    }
}
