using System.Xml.Linq;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting.Internal;
using Microsoft.Extensions.Logging;
using NHibernate;
using NHibernate.Linq;
using NLog.Extensions.Logging;
using Npgsql;
using Pgvector;
using Pgvector.Npgsql;
using Priravio.Data.NHibernate;
using Priravio.Modular.Base;
using Priravio.Module.Settings;
using Priravio.Module.Settings.NHibernate;
using VeltaZa.Backend.Application.Startup;
using VeltaZa.Backend.Startup;
using VeltaZa.Backend.Startup.Database;
using Xunit;
using BootStartupManager = VeltaZa.Startup.BootStartupManager;

namespace Backend.Tests;

/// <summary>
/// A profile whose database the program's own boot has set up: its PostgreSQL server started from
/// /usr/lib/postgresql/15/bin on a free loopback port, the database created, its schema set up and migrated. Stopped and
/// deleted after the tests.
/// </summary>
public sealed class BootedProfile : IAsyncLifetime
{
    internal const string BinDirectory = "/usr/lib/postgresql/15/bin";

    internal string ProfileDirectory { get; private set; }

    internal int Port { get; private set; }

    internal BootStartupManager Manager { get; set; }

    internal BootStartupResult Result { get; private set; }

    /// <summary>The profile's db.config: the NHibernate configuration of the program's database.</summary>
    internal string DbConfig => Path.Combine(ProfileDirectory, "db.config");

    internal string ConnectionString => ReadConnectionString(DbConfig);

    public async Task InitializeAsync()
    {
        ProfileDirectory = StartupTests.NewProfileDirectory();
        Port = StartupTests.FreePort();
        (Manager, Result) = await BootAsync(ProfileDirectory, Port);
    }

    public async Task DisposeAsync()
    {
        if (Manager != null)
        {
            await Manager.StopAsync();
        }

        await StopLeftServerAsync(ProfileDirectory);
        Directory.Delete(ProfileDirectory, true);
    }

    /// <summary>
    /// Stops a server that still runs in the profile (one a failed boot left), so that no test leaves one behind.
    /// </summary>
    internal static async Task StopLeftServerAsync(string profileDirectory)
    {
        var data = Path.Combine(profileDirectory, PostgreSqlConstants.DataDirectoryName, "data");
        if (File.Exists(Path.Combine(data, "postmaster.pid")))
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo(Path.Combine(BinDirectory, PostgreSqlConstants.PgCtl))
            {
                ArgumentList = { "stop", "-D", data, "-m", "immediate" }
            };
            await ProcessHelper.RunAsync(DatabaseProcessUser.Apply(startInfo));
        }

        NpgsqlConnection.ClearAllPools();
    }

    /// <summary>Runs the program's database boot (BootStartupManager.Create) on <paramref name="profileDirectory"/>.</summary>
    internal static Task<(BootStartupManager, BootStartupResult)> BootAsync(string profileDirectory, int port)
    {
        var option = new StartupOption(Guid.NewGuid().ToString("N"), profileDirectory,
            new DatabaseStartupOption { Port = port },
            new BackendStartupOption { Port = port + 1, Urls = new[] { $"http://127.0.0.1:{port + 1}" } },
            new BackendDiagnosticOption { AutoSendLogLevel = LogLevel.None });
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { [BootStartupManager.BinDirectoryKey] = BinDirectory })
            .Build();
        var environment = new HostingEnvironment
        {
            ApplicationName = "Backend",
            EnvironmentName = "Production",
            ContentRootPath = AppContext.BaseDirectory
        };
        return BootStartupManager.Create(new DirectoryPath(profileDirectory), "auto", option, configuration, environment,
            new NLogLoggerProvider());
    }

    internal static string ReadConnectionString(string configFile)
    {
        XNamespace ns = "urn:nhibernate-configuration-2.2";
        return XDocument.Load(configFile).Descendants(ns + "property")
            .Single(p => (string)p.Attribute("name") == "connection.connection_string").Value;
    }
}

/// <summary>
/// The database boot, the migrations, repositories, settings and pgvector columns against a real PostgreSQL that the
/// boot itself starts.
/// </summary>
public class DatabaseTests : IClassFixture<BootedProfile>
{
    private readonly BootedProfile _profile;

    public DatabaseTests(BootedProfile profile)
    {
        _profile = profile;
    }

    private async Task<T> ScalarAsync<T>(string sql)
    {
        await using var connection = new NpgsqlConnection(_profile.ConnectionString);
        await connection.OpenAsync();
        await using var command = new NpgsqlCommand(sql, connection);
        return (T)await command.ExecuteScalarAsync();
    }

    [Fact]
    public async Task The_boot_lays_out_the_profile_starts_its_database_and_runs_every_migration_on_the_empty_database()
    {
        Assert.True(_profile.Result.IsSuccess, _profile.Result.ToString());
        Assert.NotNull(_profile.Manager.SessionFactory);

        foreach (var file in new[] { "db.config", "db-setup.config", "NLog.config" })
        {
            var text = await File.ReadAllTextAsync(Path.Combine(_profile.ProfileDirectory, file));
            Assert.DoesNotContain("@(", text);
        }

        Assert.Contains($"Port={_profile.Port};Database=drasatec", _profile.ConnectionString);
        // the server asks for the password (no connection without it)
        await using (var withoutPassword = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(_profile.ConnectionString) { Password = null }.ConnectionString))
        {
            await Assert.ThrowsAnyAsync<NpgsqlException>(() => withoutPassword.OpenAsync());
        }
        Assert.Contains(_profile.ProfileDirectory, await File.ReadAllTextAsync(Path.Combine(_profile.ProfileDirectory, "NLog.config")));
        Assert.True(File.Exists(Path.Combine(_profile.ProfileDirectory, PostgreSqlConstants.DataDirectoryName, "data", "PG_VERSION")));

        Assert.Equal(26, await ScalarAsync<int>("""select "Version" from "tz_Migration" where "Id" = 'DefaultDatabaseMigration'"""));
        Assert.Equal("vector", await ScalarAsync<string>("select extname from pg_extension where extname = 'vector'"));
        Assert.Equal(1L, await ScalarAsync<long>("""select count(*) from information_schema.tables where table_name = 'tz_SettingItem'"""));
        Assert.Equal(1L, await ScalarAsync<long>("""select count(*) from information_schema.tables where table_name = 'tz_FileSystemSource'"""));
    }

    [Fact]
    public async Task A_second_start_reuses_the_database_and_migrates_an_older_one_step_by_step_to_the_latest_version()
    {
        var profileDirectory = StartupTests.NewProfileDirectory();
        var port = StartupTests.FreePort();
        var (first, firstResult) = await BootedProfile.BootAsync(profileDirectory, port);
        BootStartupManager second = null;
        try
        {
            Assert.True(firstResult.IsSuccess, firstResult.ToString());
            var connectionString = BootedProfile.ReadConnectionString(Path.Combine(profileDirectory, "db.config"));
            await using (var connection = new NpgsqlConnection(connectionString))
            {
                await connection.OpenAsync();
                // The database as version 20 left it: a table that version 25 drops, columns that 21 to 24 add.
                await using var command = new NpgsqlCommand("""
                    update "tz_Migration" set "Version" = 20 where "Id" = 'DefaultDatabaseMigration';
                    alter table "tz_FileSystemSource" drop column "RuntimeState_Status";
                    alter table "tz_FileSystemSource" drop column "ContentResolveOptions_FaceRecognition_Enabled";
                    create table "tz_KeptRow" ("Id" integer);
                    insert into "tz_KeptRow" values (7);
                    """, connection);
                await command.ExecuteNonQueryAsync();
            }

            await first.StopAsync();
            first = null;
            NpgsqlConnection.ClearAllPools();

            BootStartupResult secondResult;
            (second, secondResult) = await BootedProfile.BootAsync(profileDirectory, port);
            Assert.True(secondResult.IsSuccess, secondResult.ToString());

            await using (var connection = new NpgsqlConnection(connectionString))
            {
                await connection.OpenAsync();
                async Task<object> Scalar(string sql)
                {
                    await using var command = new NpgsqlCommand(sql, connection);
                    return await command.ExecuteScalarAsync();
                }

                Assert.Equal(7, await Scalar("""select "Id" from "tz_KeptRow" """));
                Assert.Equal(26, await Scalar("""select "Version" from "tz_Migration" where "Id" = 'DefaultDatabaseMigration'"""));
                Assert.Equal(1L, await Scalar("""select count(*) from information_schema.columns where table_name = 'tz_FileSystemSource' and column_name = 'RuntimeState_Status'"""));
                Assert.Equal(1L, await Scalar("""select count(*) from information_schema.columns where table_name = 'tz_FileSystemSource' and column_name = 'ContentResolveOptions_FaceRecognition_Enabled'"""));
                Assert.Equal(0L, await Scalar("""select count(*) from information_schema.tables where table_name = 'tz_AI_FaceSuggestion'"""));
            }
        }
        finally
        {
            if (first != null) await first.StopAsync();
            if (second != null) await second.StopAsync();
            await BootedProfile.StopLeftServerAsync(profileDirectory);
            Directory.Delete(profileDirectory, true);
        }
    }

    private static (IServiceProvider, WindsorContainer) CreateDataServices(string dbConfig)
    {
        var services = new ServiceCollection();
        var container = new WindsorContainer();
        services.AddSingleton<IWindsorContainer>(container);
        services.AddLogging();
        services.AddSingleton<IDataAccessConfigurationContributor, SettingsDataAccessContributor>();
        services.AddTransient<ISettingsRepository, SettingsRepository>();
        services.AddNHibernate(dbConfig);
        return (WindsorRegistrationHelper.CreateServiceProvider(container, services), container);
    }

    [Fact]
    public async Task An_entity_inserted_through_the_repository_is_read_back_in_another_scope()
    {
        var (provider, container) = CreateDataServices(_profile.DbConfig);
        using var _ = container;
        var factory = provider.GetRequiredService<ISessionFactory>();
        var id = Guid.NewGuid().ToString("N");

        using (var scope = provider.CreateScope())
        {
            var repository = new NHibernateDao<SettingItemEntity>(factory, scope.ServiceProvider.GetRequiredService<INHibernateDataContext>());
            repository.Insert(new SettingItemEntity
            {
                Id = id, Key = "Theme", Group = new SettingGroup { Module = "Ui", Feature = "Repository" },
                DataType = "System.String", Value = "dark", IsNullable = false
            });
            await repository.Session.FlushAsync();
        }

        using (var scope = provider.CreateScope())
        {
            var repository = new NHibernateDao<SettingItemEntity>(factory, scope.ServiceProvider.GetRequiredService<INHibernateDataContext>());
            Assert.True(repository.Exists(id));
            var item = await repository.GetAsync(id);
            Assert.Equal("Theme", item.Key);
            Assert.Equal("dark", item.Value);
            Assert.Equal("Ui", item.Group.Module);
            Assert.Equal("Repository", item.Group.Feature);
        }
    }

    [Fact]
    public async Task Settings_stored_for_a_group_replace_its_earlier_ones_and_are_read_back()
    {
        var (provider, container) = CreateDataServices(_profile.DbConfig);
        using var _ = container;
        var settings = provider.GetRequiredService<ISettingsRepository>();
        var group = new SettingGroup { Module = "Search", Feature = "Settings" };
        SettingItemEntity Item(string key, string value) => new()
        {
            Key = key, Group = new SettingGroup { Module = group.Module, Feature = group.Feature },
            DataType = "System.String", Value = value, IsNullable = true
        };

        await settings.DeleteByAsync(group, new List<SettingItemEntity> { Item("PageSize", "20"), Item("Mode", "fast") });
        await settings.DeleteByAsync(group, new List<SettingItemEntity> { Item("PageSize", "50") });

        using var session = provider.GetRequiredService<ISessionFactory>().OpenSession();
        var stored = await session.Query<SettingItemEntity>()
            .Where(x => x.Group.Module == group.Module && x.Group.Feature == group.Feature)
            .ToListAsync();
        var item = Assert.Single(stored);
        Assert.Equal("PageSize", item.Key);
        Assert.Equal("50", item.Value);
        Assert.False(string.IsNullOrEmpty(item.Id));
    }

    [Fact]
    public async Task A_vector_written_through_the_pgvector_client_is_read_back_and_found_by_cosine_distance()
    {
        var builder = new NpgsqlDataSourceBuilder(_profile.ConnectionString);
        builder.UseVector();
        await using var dataSource = builder.Build();
        await using var connection = await dataSource.OpenConnectionAsync();

        float[] Embedding(int hot) => Enumerable.Range(0, 768).Select(i => i == hot ? 1f : i == hot + 1 ? 0.5f : 0.01f).ToArray();
        var prefix = Guid.NewGuid().ToString("N").Substring(0, 8);
        foreach (var (id, hot) in new[] { ("a", 10), ("b", 200), ("c", 400) })
        {
            await using var insert = new NpgsqlCommand(
                """insert into "tz_AI_TextSpanEmbedding" ("Id", "Path", "Sequence", "Text", "Vector") values ($1, $2, 0, $3, $4)""",
                connection);
            insert.Parameters.AddWithValue(prefix + id);
            insert.Parameters.AddWithValue("/docs/" + id + ".txt");
            insert.Parameters.AddWithValue("span " + id);
            insert.Parameters.AddWithValue(new Vector(Embedding(hot)));
            await insert.ExecuteNonQueryAsync();
        }

        await using (var read = new NpgsqlCommand("""select "Vector" from "tz_AI_TextSpanEmbedding" where "Id" = $1""", connection))
        {
            read.Parameters.AddWithValue(prefix + "b");
            var vector = (Vector)await read.ExecuteScalarAsync();
            Assert.Equal(Embedding(200), vector.ToArray());
        }

        var query = Embedding(200);
        query[201] = 0.6f;
        await using var search = new NpgsqlCommand(
            """
            select "Id", 1 - ("Vector" <=> $1) as similarity from "tz_AI_TextSpanEmbedding"
            where "Id" like $2 order by "Vector" <=> $1 limit 2
            """, connection);
        search.Parameters.AddWithValue(new Vector(query));
        search.Parameters.AddWithValue(prefix + "%");
        var found = new List<(string Id, double Similarity)>();
        await using (var reader = await search.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
            {
                found.Add((reader.GetString(0), reader.GetDouble(1)));
            }
        }

        Assert.Equal(2, found.Count);
        Assert.Equal(prefix + "b", found[0].Id);
        Assert.True(found[0].Similarity > 0.99, found[0].Similarity.ToString());
        Assert.True(found[1].Similarity < 0.5, found[1].Similarity.ToString());
    }
}
