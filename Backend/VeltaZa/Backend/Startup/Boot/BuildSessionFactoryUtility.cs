/*
 * Builds NHibernate session factories from a named connection setting, and can check that a
 * factory really opens a live connection. The async methods run the same synchronous work on a
 * thread-pool thread. The environment-aware BuildAsync builds a factory, then makes sure the
 * business database exists: it creates and seeds it if needed, migrates it, and returns a usable
 * factory. The integration path returns a second factory, reconnected after connection pools are
 * cleared.
 */
using System.Data;
using System.Diagnostics;
using Microsoft.Extensions.Hosting;
using NHibernate;
using Priravio.Diagnostics;

namespace VeltaZa.Backend.Startup.Boot;

class BuildSessionFactoryUtility
{
    public static async Task<ISessionFactory> BuildAsync(string connectionName)
    {
        return await Task.Run(() => Build(connectionName));
    }

    public static ISessionFactory Build(string connectionName)
    {
        try
        {
            // Load fills the option from the connection name before SessionFactoryBuilder reads
            // it.
            var option = new DatabaseConnectionOption();
            option.Load(connectionName);
            return SessionFactoryBuilder.Build(option);
        }
        catch (Exception ex) when (ExceptionFilterUtility.True(ex))
        {
            // This catch runs only when ExceptionFilterUtility.True returns true. It pauses an
            // attached debugger, and the bare throw keeps the original stack trace.
            Debugger.Break();
            throw;
        }
    }

    public static Task<ISessionFactory> ConnectAsync(DatabaseOption databaseOption)
    {
        // The name from DatabaseNameUtility becomes the connection name passed to Build.
        var databaseName = DatabaseNameUtility.GetDatabaseName();
        return ConnectAsync(databaseOption, databaseName);
    }

    public static Task<ISessionFactory> ConnectAsync(DatabaseOption databaseOption, string connectionName)
    {
        return Task.Run(() => Connect(databaseOption, connectionName));
    }

    public static ISessionFactory Connect(DatabaseOption databaseOption)
    {
        var databaseName = DatabaseNameUtility.GetDatabaseName();
        return Connect(databaseOption, databaseName);
    }

    public static ISessionFactory Connect(DatabaseOption databaseOption, string connectionName)
    {
        ISessionFactory sf = Build(connectionName);
        // The stateless session exists only to check the connection. The using block disposes it
        // even though the factory is returned from inside.
        using (var session = sf.OpenStatelessSession())
        {
            Assertion.Assert(session.IsConnected && session.IsOpen,
                "Database connection is not open");

            Assertion.Assert(session.Connection.State is ConnectionState.Open,
                "Database connection is not open");

            return sf;
        }
    }

    public static async Task<ISessionFactory> BuildAsync(IHostEnvironment env, DatabaseOption databaseOption, string connectionName, string databaseName)
    {
        ISessionFactory sf;
        try
        {
            sf = Build(connectionName);
        }
        catch (Exception)
        {
            // If building fails, the code retries through Connect with databaseName as the
            // connection name. An exception from that retry replaces the original one.
            var existing = await ConnectAsync(databaseOption, databaseName);
            if (existing != null)
            {
                return existing;
            }

            throw;
        }

        if (databaseOption.Environment is DatabaseEnvironment.Integration)
        {
            var constructor = new IntegrationBusinessConstructor(env);
            bool constructed;
            using (var session = sf.OpenStatelessSession())
            {
                constructed = await constructor.ExistsAsync(session);
                if (!constructed)
                {
                    await constructor.CreateAsync(session);
                    await constructor.SeedAsync(session);
                }
            }

            // Pools are cleared after create and seed, before reconnecting, and again after
            // migration.
            ConnectionPoolUtility.ClearAll();
            var databaseSessionFactory = await ConnectAsync(databaseOption, databaseName);
            // A database that already existed is returned without MigrateAsync. Only a freshly
            // created one is migrated here.
            if (constructed)
            {
                return databaseSessionFactory;
            }

            using (var session = databaseSessionFactory.OpenStatelessSession())
            {
                await constructor.MigrateAsync(session);
                ConnectionPoolUtility.ClearAll();
                return databaseSessionFactory;
            }
        }

        // Outside integration, MigrateAsync runs every time, whether or not the database was just
        // created, and the first factory is returned.
        using (var session = sf.OpenStatelessSession())
        {
            var constructor = new DefaultBusinessConstructor(env);
            if (!await constructor.ExistsAsync(session))
            {
                await constructor.CreateAsync(session);
                await constructor.SeedAsync(session);
            }

            await constructor.MigrateAsync(session);
            return sf;
        }
    }
}
