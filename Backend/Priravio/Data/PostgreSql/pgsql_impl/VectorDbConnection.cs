/*
 * Wraps an Npgsql connection as a plain DbConnection whose Open draws from a data source built
 * with pgvector type mapping enabled. Data sources are cached in two static tiers: a single
 * last-used entry checked first, then a dictionary keyed by connection string, so each distinct
 * string normally builds one data source. Open must be called before any member that reads the
 * inner connection, since those delegate to it directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Threading.Tasks;
using Npgsql;
using Pgvector;
namespace Priravio.Data.PostgreSql.pgsql_impl;

internal class VectorDbConnection : DbConnection
{
    /// <summary>
    /// Keeps a connection string and its data source in one immutable object, so a single reference
    /// read yields a matching pair.
    /// </summary>
    private class CachedDataSource
    {
        public readonly string ConnectionString;
        public readonly NpgsqlDataSource DataSource;
        public CachedDataSource(string connectionString, NpgsqlDataSource dataSource)
        {
            ConnectionString = connectionString;
            DataSource = dataSource;
        }
    }
    private static CachedDataSource lastDataSource;
    private string connectionString;
    private NpgsqlConnection connection;
    private static ConcurrentDictionary<string, NpgsqlDataSource> dataSources = new ConcurrentDictionary<string, NpgsqlDataSource>();

    /// <summary>
    /// Drops both cache tiers, so the next Open for any connection string builds a fresh data
    /// source.
    /// </summary>
    public static void ClearDataSources()
    {
        lastDataSource = null;

        dataSources.Clear();
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
        return connection.BeginTransaction(isolationLevel);
    }

    public override void ChangeDatabase(string databaseName)
    {
        connection.ChangeDatabase(databaseName);
    }

    public override void Close()
    {
        connection.Close();
    }

    /// <summary>
    /// Looks up the data source in order: last-used entry, then dictionary, then a new build. Any
    /// miss on the last-used entry replaces it, so repeated opens with one string skip the
    /// dictionary lookup.
    /// </summary>
    public override void Open()
    {
        NpgsqlDataSource dataSource;
        if (connectionString == null)
        {
            throw new InvalidOperationException("ConnectionString not provided");
        }

        // The static field is read once into a local so the string comparison and the data source
        // come from the same entry.
        var cached = lastDataSource;
        if (cached != null && cached.ConnectionString == connectionString)
        {
            dataSource = cached.DataSource;
        }
        else
        {
            bool found = dataSources.TryGetValue(connectionString, out var existing);
            if (found)
            {
                dataSource = existing;
            }
            else
            {
                var builder = new NpgsqlDataSourceBuilder(connectionString);
                // Registers pgvector type handling; this must happen before Build.
                builder.UseVector();
                dataSource = builder.Build();
                dataSources.TryAdd(connectionString, dataSource);
            }
            lastDataSource = new CachedDataSource(connectionString, dataSource);
        }
        var opened = dataSource.OpenConnection();
        connection = opened;
    }

    public override string ConnectionString
    {
        get
        {
            return connectionString;
        }
        set
        {
            // Only stores the value; it takes effect at the next Open.
            connectionString = value;
        }
    }

    public override string Database
    {
        get
        {
            return connection.Database;
        }
    }

    public override ConnectionState State
    {
        get
        {
            return connection.State;
        }
    }

    public override string DataSource
    {
        get
        {
            return connection.DataSource;
        }
    }

    public override string ServerVersion
    {
        get
        {
            return connection.ServerVersion;
        }
    }

    protected override DbCommand CreateDbCommand()
    {
        return connection.CreateCommand();
    }

    /// <summary>
    /// Exposes the underlying NpgsqlConnection for Npgsql-specific calls; it is null until Open has
    /// run.
    /// </summary>
    public static NpgsqlConnection GetInnerConnection(VectorDbConnection owner)
    {
        return owner.connection;
    }

    protected override void Dispose(bool disposing)
    {
        var inner = connection;
        if (inner != null)
        {
            inner.Dispose();
        }
    }

    public override ValueTask DisposeAsync()
    {
        // The cast selects DbConnection.DisposeAsync; a null inner connection completes
        // immediately.
        var inner = (DbConnection)connection;
        if (inner != null)
        {
            return inner.DisposeAsync();
        }
        return ValueTask.CompletedTask;
    }
}
