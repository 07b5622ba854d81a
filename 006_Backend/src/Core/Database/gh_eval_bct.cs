using System.Data.Common;
using Microsoft.Extensions.Hosting;
using NHibernate;

internal abstract class DatabaseInitializer(IHostEnvironment context)
{
    public const string UserName = "drasatec";
    public const string Password = "<db-password>";
    public const string DatabaseName = "guihaidatasearch";
    public const gh_eval_bfz DefaultFamily = gh_eval_bfz.Family1;

    private readonly IHostEnvironment environment = context;

    public abstract Task<bool> IsInitializedAsync(IStatelessSession session);

    public abstract Task CreateDatabaseAsync(IStatelessSession session);

    public abstract Task CreateSchemaAsync(IStatelessSession session);

    public abstract Task SeedDataAsync(IStatelessSession session);

    protected static async Task<int> ExecuteNonQueryAsync(IStatelessSession session, string sql)
    {
        using var command = session.Connection.CreateCommand();
        command.CommandText = sql;
        return await command.ExecuteNonQueryAsync();
    }
}
