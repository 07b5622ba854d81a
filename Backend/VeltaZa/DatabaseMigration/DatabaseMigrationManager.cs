/*
 * Runs versioned database migrations through NHibernate and records the version each one has
 * reached in a DatabaseMigrationEntity row. The public Execute loads every stored row into a
 * dictionary keyed by Id, opens one transaction, resolves all IDatabaseMigration instances and
 * walks them in ascending Order. GetEntity matches each migration to its row, or makes an unsaved
 * version-0 row. The private Execute then steps that migration forward until Latest, flushing
 * after each step, and everything commits at the end.
 */
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using Priravio.Diagnostics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace VeltaZa.DatabaseMigration;

class DatabaseMigrationManager
{
    private readonly ILogger<DatabaseMigrationManager> _logger;
    private readonly DatabaseMigrationManagerOptions _options;

    public DatabaseMigrationManager(
        ILogger<DatabaseMigrationManager> logger, DatabaseMigrationManagerOptions options)
    {
        _logger = logger;
        _options = options;
    }

    public async Task Execute(IIocResolver iocResolver)
    {
        var session = iocResolver.OpenSession();
        // The null check guards against a null list, and ToDictionary throws if two stored rows
        // share an Id.
        var entities = ((await session.Query<DatabaseMigrationEntity>().ToListAsync())
                ?? new List<DatabaseMigrationEntity>())
            .ToDictionary(c => c.Id);

        using (var tran = session.BeginTransaction())
        {
            var migrateds = iocResolver.ResolveAll<IDatabaseMigration>();
            await Execute(migrateds, entities, session);

            await tran.CommitAsync();
        }
    }

    private async Task Execute(
        IEnumerable<IDatabaseMigration> migrateds, Dictionary<string, DatabaseMigrationEntity> entities,
        ISession session)
    {
        foreach (var migrated in migrateds.OrderBy(c => c.Order))
        {
            var exists = GetEntity(entities, migrated, out var entity);

            int version = migrated.Latest;
            // A migration is skipped when its stored version is already at or above Latest; for
            // example, Latest 3 with stored 3 does nothing.
            if (version <= entity.Version)
            {
                _logger.LogInformation(
                    $"The database for {migrated.FullName} migrate to version '{version}' to skip, " +
                    $"Minimum compatible version '{entity.Version}'.");
                continue;
            }

            await Execute(migrated, entity, session, exists);
        }
    }

    public static bool GetEntity(
        Dictionary<string, DatabaseMigrationEntity> entities, IDatabaseMigration migration,
        out DatabaseMigrationEntity entity)
    {
        // An Id from DatabaseMigrationAttribute takes precedence, and the type's full name is used
        // otherwise.
        var migrationName = ((DatabaseMigrationAttribute?)Attribute.GetCustomAttribute(
            migration.GetType(), typeof(DatabaseMigrationAttribute))!)?.Id;
        if (migrationName == null)
        {
            migrationName = migration.GetType()!.FullName;
        }

        if (!entities.TryGetValue(migrationName!, out var existing))
        {
            entity = new DatabaseMigrationEntity(migrationName!, 0);
        }
        else
        {
            entity = existing;
        }

        Assertion.Assert(entity != null);
        Assertion.Assert(migrationName == entity.Id);
        // Returns true only when a stored row was found, which tells the caller whether a new row
        // must be saved.
        return existing != null;
    }

    private async Task<int?> Execute(
        IDatabaseMigration migration, DatabaseMigrationEntity entity, ISession session, bool exists)
    {
        var latest = migration.Latest;
        Assertion.Assert(migration.Latest > entity.Version);
        // With manual flush mode, changes reach the database only at the explicit FlushAsync calls
        // below.
        session.FlushMode = FlushMode.Manual;

        if (!exists)
        {
            session.Save(entity);
        }

        int newVersion;
        do
        {
            try
            {
                // Migrate gets the current version and returns the one it reached; for example,
                // stored 0 and Latest 3 with steps returning 1, 2, 3 give three iterations, each
                // persisted.
                newVersion = await migration.Migrate(entity.Version);
            }
            catch (Exception ex)
            {
                // The failing start version is added to the message, and the exception leaves the
                // transaction uncommitted.
                throw new DatabaseMigrationException(
                    $"Error migration database from '{entity.Version}', {ex.Message}", ex);
            }

            Assertion.Assert(newVersion > entity.Version);
            entity.Version = newVersion;
            session.Update(entity);
            await session.FlushAsync();
        } while (newVersion < latest);

        return newVersion;
    }
}
