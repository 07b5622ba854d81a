/*
 * Base for database-specific setup: subclasses implement the existence check, creation, schema
 * setup and root password reset over an NHibernate stateless session, and share one raw-SQL
 * helper.
 */
using System.Data.Common;
using Microsoft.Extensions.Hosting;
using NHibernate;

internal abstract class DatabaseInitializer(IHostEnvironment context)
{
    public const string UserName = "drasatec";
    public const string Password = "<db-password>";
    public const string DatabaseName = "guihaidatasearch";
    public const DatabaseSqlFamily DefaultFamily = DatabaseSqlFamily.Family1;

    private readonly IHostEnvironment environment = context;

    public abstract Task<bool> DatabaseExistsAsync(IStatelessSession session);

    public abstract Task CreateDatabaseAsync(IStatelessSession session);

    public abstract Task InitializeSchemaAsync(IStatelessSession session);

    public abstract Task ResetRootPasswordAsync(IStatelessSession session);

    /// <summary>
    /// Runs the SQL as a single command on the session's own connection, disposes the command
    /// afterwards, and returns the provider's affected-row count.
    /// </summary>
    protected static async Task<int> ExecuteNonQueryAsync(IStatelessSession session, string sql)
    {
        using var command = session.Connection.CreateCommand();
        command.CommandText = sql;
        return await command.ExecuteNonQueryAsync();
    }
}
