/*
 * Mirrors the DbContext members that data code uses: typed and named set access, change tracking,
 * entity entries and asynchronous saving, behind an interface.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;

namespace Priravio.Data.EntityFramework;

internal interface IDatabaseContext
{
    DbSet<TEntity> Set<TEntity>()
        where TEntity : class;

    DbSet<TEntity> Set<TEntity>(string name)
        where TEntity : class;

    ChangeTracker ChangeTracker
        { get; }

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);

    EntityEntry Entry(object entity);

    EntityEntry<TEntity> Entry<TEntity>(TEntity entity)
        where TEntity : class;
}
