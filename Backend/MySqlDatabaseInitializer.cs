/*
 * Sets up a MySQL database through NHibernate stateless sessions by checking for the drasatec
 * schema, creating it with a tz_Migration table, and then running schema SQL read from a file
 * under the content root. The SQL batches that touch tables start with a USE statement, so their
 * statements run inside drasatec.
 */
using Microsoft.Extensions.Hosting;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using NHibernate;
using Priravio.Core;
using VeltaZa;

internal class MySqlDatabaseInitializer : DatabaseInitializer
{
    public const bool eval_f = true;
    
    private const string CreateRootUsersSql =
        "\r\nALTER USER 'root'@'localhost' IDENTIFIED BY 'YOUR_DB_PASSWORD';\r\nCREATE USER 'root'@'127.0.0.1' IDENTIFIED BY 'YOUR_DB_PASSWORD';\r\nCREATE USER 'root'@'::1' IDENTIFIED BY 'YOUR_DB_PASSWORD';\r\n";

    private const string ResetRootPasswordSql = 
        "\r\nALTER USER 'root'@'localhost' IDENTIFIED BY 'YOUR_DB_PASSWORD';\r\nFLUSH PRIVILEGES;\r\n";
    
    private const string CreateMigrationTableSql = 
        "\r\nCREATE TABLE `tz_Migration`\r\n(\r\n    `Id`   varchar(50) COLLATE utf8mb4_unicode_ci NOT NULL,\r\n    `Version`      int(11)                                  DEFAULT NULL,\r\n    `ErrorMessage` varchar(1000) COLLATE utf8mb4_unicode_ci DEFAULT NULL,\r\n    PRIMARY KEY (`Id`)\r\n) ENGINE = InnoDB\r\n  DEFAULT CHARSET = utf8mb4\r\n  COLLATE = utf8mb4_unicode_ci;\r\n";
    
    /// <summary>
    /// Prepended to the create and init batches so their statements run in drasatec rather than in
    /// the connection's default database.
    /// </summary>
    private const string UseSchemaSql = "USE `drasatec`;\r\n";

    private readonly IHostEnvironment hostEnvironment;

    public MySqlDatabaseInitializer(IHostEnvironment environment) : base(environment)
    {
        hostEnvironment = environment;
    }

    public override async Task ResetRootPasswordAsync(IStatelessSession session)
    {
        await session.CreateSQLQuery(ResetRootPasswordSql)
            .ExecuteUpdateAsync(default(System.Threading.CancellationToken));
    }

    public override async Task InitializeSchemaAsync(IStatelessSession session)
    {
        // For a content root of /app, this resolves to /app/App_Data/db-schema-setup-10.sql.
        string sqlFilePath =
            Path.Combine(hostEnvironment.ContentRootPath, "App_Data", "db-schema-setup-10.sql");
        if (!File.Exists(sqlFilePath))
            throw new FileNotFoundException(
                "Could not find 'init db SQL' file '" + sqlFilePath + "'", sqlFilePath);

        string fileContent =
            await File.ReadAllTextAsync(sqlFilePath, Encoding.UTF8).ConfigureAwait(false);
        // The whole file runs as one batch after this prefix, so the file itself needs no USE
        // line.
        string sql = UseSchemaSql + fileContent;
        try
        {
            await ExecuteNonQueryAsync(session, sql);
        }
        catch (Exception ex)
        {
            // Any execution failure is rewrapped with the original message and kept as the inner
            // exception.
            throw new DatabaseSetupException(
                "Execute \'init db SQL\' error: " + ex.Message,
                ex);
        }
    }

    public override async Task CreateDatabaseAsync(IStatelessSession session)
    {
        // One batch creates the schema, switches to it, and then creates the migration table.
        // Without the USE, the table would land elsewhere. CREATE SCHEMA fails if drasatec already
        // exists.
        string sql = "CREATE SCHEMA `drasatec` DEFAULT CHARACTER SET utf8mb4;\r\n";
        sql += UseSchemaSql;
        sql += CreateMigrationTableSql;
        await session.CreateSQLQuery(sql)
            .ExecuteUpdateAsync(default(System.Threading.CancellationToken));
    }

    public override async Task<bool> DatabaseExistsAsync(IStatelessSession session)
    {
        // LIKE has no wildcards in "drasatec", so only an exact name matches.
        System.Collections.Generic.IList<string> databases =
            await session.CreateSQLQuery("SHOW DATABASES LIKE ?")
                .SetParameter(0, "drasatec").ListAsync<string>(default(System.Threading.CancellationToken))
                .ConfigureAwait(false);
        // A null or empty result counts as the database not existing.
        string databaseName = databases?.FirstOrDefault();
        return !string.IsNullOrEmpty(databaseName);
    }
}
