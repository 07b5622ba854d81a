using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using NHibernate;
using Npgsql;
using NLog.Extensions.Logging;
using Priravio.Data.NHibernate;
using Priravio.Data.PostgreSql.pgsql_impl;
using Priravio.Diagnostics;
using VeltaZa.DatabaseMigration;
using VeltaZa.Backend.Startup.Database;
using Priravio.Modular.Base;

namespace VeltaZa.Backend.Startup;

/// <summary>
/// Session factories of the profile's database: built from an NHibernate configuration file of the profile (db.config,
/// db-setup.config) with 008's registration, connected, and for the program's database set up (database, schema) and
/// migrated.
/// </summary>
internal static class DatabaseSessionFactoryBuilder
{
    /// <summary>
    /// Builds the session factory of <paramref name="configFile"/> and opens a connection with it; throws what the
    /// connection throws (the server not ready yet, the database missing).
    /// </summary>
    public static ISessionFactory Connect(DatabaseInfo database, string configFile)
    {
        var factory = NHibernateRegistrationExtensions.BuildSessionFactory(new SessionFactory
        {
            ConnectionString = configFile,
            Registrations = new IDataAccessConfigurationContributor[] { new DatabaseMigrationDataAccessContributor() }
        });
        try
        {
            using (var session = factory.OpenStatelessSession())
            {
                Assertion.Assert(session.Connection.State is ConnectionState.Open, "Database connection is not open");
            }

            return factory;
        }
        catch (Exception)
        {
            factory.Dispose();
            throw;
        }
    }

    /// <summary>
    /// <see cref="Connect(DatabaseInfo, string)"/> on the thread pool.
    /// </summary>
    public static Task<ISessionFactory> ConnectAsync(DatabaseInfo database, string configFile)
    {
        return Task.Run(() => Connect(database, configFile));
    }

    /// <summary>
    /// Connects with <paramref name="setupConfigFile"/>; creates the program's database when it is missing (with the
    /// server's initializer, <see cref="PostgreSqlDatabaseInitializer"/>); connects to it with <paramref name="configFile"/>, sets up its
    /// schema when it was just created, runs the database migrations and returns that session factory.
    /// </summary>
    public static async Task<ISessionFactory> BuildAsync(IHostEnvironment environment, DatabaseInfo database,
        string setupConfigFile, string configFile)
    {
        var logger = database.Logger;
        var initializer = new PostgreSqlDatabaseInitializer(environment);
        var factory = await ConnectAsync(database, setupConfigFile);
        bool created;
        using (var session = factory.OpenStatelessSession())
        {
            created = !await initializer.DatabaseExistsAsync(session);
            if (created)
            {
                logger.LogInformation("DatabaseStartup create database ({ConfigFile})", setupConfigFile);
                await initializer.CreateDatabaseAsync(session);
                await initializer.ResetRootPasswordAsync(session);
            }
        }

        if (!string.Equals(setupConfigFile, configFile, StringComparison.Ordinal))
        {
            factory.Dispose();
            ClearConnectionPools();
            factory = await ConnectAsync(database, configFile);
        }

        try
        {
            if (created)
            {
                logger.LogInformation("DatabaseStartup setup database schema ({ConfigFile})", configFile);
                using (var session = factory.OpenStatelessSession())
                {
                    await initializer.InitializeSchemaAsync(session);
                }
            }

            await MigrateAsync(factory, logger);
            // The setup and the migrations create the vector extension: connections opened from now on read the types anew.
            ClearConnectionPools();
            return factory;
        }
        catch (Exception)
        {
            factory.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Drops the pooled connections (Npgsql's and the vector-aware data sources of 031's connection): after a server stopped,
    /// or a database was created, new connections are opened.
    /// </summary>
    public static void ClearConnectionPools()
    {
        VectorDbConnection.ClearDataSources();
        NpgsqlConnection.ClearAllPools();
    }

    /// <summary>
    /// Runs every database migration of the program (<see cref="IDatabaseMigration"/>) with 041's migration manager, in
    /// one session and transaction.
    /// </summary>
    private static async Task MigrateAsync(ISessionFactory factory, ILogger logger)
    {
        var services = new ServiceCollection();
        services.AddLogging(builder => builder.AddNLog());
        services.AddSingleton(factory);
        services.AddScoped<ISession>(_ => factory.OpenSession());
        services.AddSingleton<DatabaseMigrationManagerOptions>();
        services.AddTransient<DatabaseMigrationManager>();
        foreach (var type in typeof(IDatabaseMigration).Assembly.GetTypes()
                     .Where(t => t.IsClass && !t.IsAbstract && typeof(IDatabaseMigration).IsAssignableFrom(t)))
        {
            services.AddScoped(typeof(IDatabaseMigration), type);
        }

        await using var provider = services.BuildServiceProvider();
        await using var scope = provider.CreateAsyncScope();
        logger.LogInformation("DatabaseStartup migrate database");
        await scope.ServiceProvider.GetRequiredService<DatabaseMigrationManager>()
            .Execute(new ServiceProviderIocResolver(scope.ServiceProvider));
    }
}
