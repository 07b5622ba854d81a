/*
 * Npgsql command subclass whose reader overrides cast the base result to NpgsqlDataReader, so a
 * reader of another class throws InvalidCastException. Its connection setter unwraps a
 * VectorDbConnection, so the base command holds the connection returned by GetInnerConnection
 * rather than the wrapper.
 */
using Npgsql;
using System.Data.Common;

namespace NHibernate.Extensions.Npgsql;

/// <summary>
/// Npgsql command implementation returning <see cref="NpgsqlDataReader" /> from <see cref="ExecuteDbDataReader(System.Data.CommandBehavior)"/>
/// </summary>
internal class NpgsqlCommand : global::Npgsql.NpgsqlCommand
{
    protected override DbDataReader ExecuteDbDataReader(System.Data.CommandBehavior behavior) =>
        (NpgsqlDataReader)base.ExecuteDbDataReader(behavior);

    protected override async Task<DbDataReader> ExecuteDbDataReaderAsync(System.Data.CommandBehavior behavior, CancellationToken cancellationToken) =>
        (NpgsqlDataReader)await base.ExecuteDbDataReaderAsync(behavior, cancellationToken);

    protected override DbConnection? DbConnection
    {
        get => base.DbConnection;
        set
        {
            // Any other connection, including null, is stored as given.
            if (value is Priravio.Data.PostgreSql.pgsql_impl.VectorDbConnection connection)
                base.DbConnection = Priravio.Data.PostgreSql.pgsql_impl.VectorDbConnection.GetInnerConnection(connection);
            else
                base.DbConnection = value;
        }
    }
}
