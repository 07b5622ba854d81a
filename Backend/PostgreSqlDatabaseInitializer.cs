/*
 * Creates, checks and builds a PostgreSQL database named drasatec through NHibernate stateless
 * sessions. InitializeSchemaAsync runs SetupSchemaAsync, which first enables the vector extension
 * and then runs two SQL script files from disk. Each script runs in its own transaction with a
 * search_path prefix. If any setup step throws, the database is dropped and the original exception
 * is rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Priravio;
using NHibernate;
using VeltaZa;
using Microsoft.Extensions.Hosting;

internal class PostgreSqlDatabaseInitializer : DatabaseInitializer
{
    private const string AlterUserSql = "ALTER USER root WITH PASSWORD 'CHANGE_ME';";

    private readonly IHostEnvironment hostEnvironment;
    public PostgreSqlDatabaseInitializer(IHostEnvironment env)
        : base(env)
    {
        hostEnvironment = env;
    }

    public override async Task InitializeSchemaAsync(IStatelessSession session)
    {
        try
        {
            await SetupSchemaAsync(session);
        }
        catch (Exception)
        {
            // Errors from the drop are swallowed so the rethrow below reports the setup failure
            // rather than a cleanup failure.
            try
            {
                await DropDatabaseAsync(session);
            }
            catch (Exception)
            {
            }

            // A bare throw keeps the original exception and its stack trace.
            throw;
        }
    }

    public async Task DropDatabaseAsync(IStatelessSession session)
    {
        var sql = "DROP Database drasatec;";
        await session.CreateSQLQuery(sql).ExecuteUpdateAsync();
    }

    public override async Task ResetRootPasswordAsync(IStatelessSession session)
    {
        await session.CreateSQLQuery(AlterUserSql).ExecuteUpdateAsync();
    }

    public override async Task<bool> DatabaseExistsAsync(IStatelessSession session)
    {
        var hasDb = await gh_eval_wr.WithoutContext(session.CreateSQLQuery("SELECT datname FROM pg_database where datname = ?")
            .SetParameter(0, "drasatec")
            .ListAsync<string>());

        // A null list and an empty list both give false; any non-empty name in the first row means
        // the database exists.
        var result = hasDb?.FirstOrDefault();
        return !string.IsNullOrEmpty(result);
    }

    public override async Task CreateDatabaseAsync(IStatelessSession session)
    {
        var sql = "CREATE Database drasatec ENCODING = 'UTF8';";
        await DatabaseInitializer.ExecuteNonQueryAsync(session, sql);
    }

    private async Task SetupSchemaAsync(IStatelessSession session)
    {
        // This prefix goes before the extension statement and before each script, so unqualified
        // names resolve to drasatec first, then public.
        var all = "SET search_path TO drasatec, public;\r\n";

        var sql = all;
        sql += "CREATE EXTENSION IF NOT EXISTS vector SCHEMA public;\r\n";
        await DatabaseInitializer.ExecuteNonQueryAsync(session, sql);

        var schemaPath = DatabasePaths.GetSchemaScriptPath(hostEnvironment);
        await ExecuteScriptAsync(session, schemaPath, all, "db-schema-setup");

        // A missing file here makes ExecuteScriptAsync throw FileNotFoundException, which makes
        // InitializeSchemaAsync drop the database.
        var fullPath = Path.Combine(hostEnvironment.ContentRootPath, "App_Data", "db-schema-advanced.sql");
        await ExecuteScriptAsync(session, fullPath, all, "db-schema-setup");
    }

    private static async Task ExecuteScriptAsync(IStatelessSession session, string path, string all, string name)
    {
        if (!File.Exists(path))
        {
            throw new FileNotFoundException($"Could not find '{name}' file '{path}'", path);
        }

        var contents = await File.ReadAllTextAsync(path, Encoding.UTF8);

        // The prefix and the script text run as one batch in a transaction. On failure the
        // transaction is rolled back, and the error is wrapped in DatabaseSetupException with the
        // script name and the inner message.
        using (var t = session.BeginTransaction())
        {
            try
            {
                await DatabaseInitializer.ExecuteNonQueryAsync(session, all + contents);

                await t.CommitAsync();
            }
            catch (Exception t2)
            {
                t.Rollback();
                throw new DatabaseSetupException("Execute '" + name + "' error: " + t2.Message, t2);
            }
        }
    }
}
