using System.Data;
using Castle.Windsor;
using Castle.Windsor.MsDependencyInjection;
using Microsoft.Extensions.DependencyInjection;
using NHibernate;
using NHibernate.Dialect;
using NHibernate.Driver;
using NHibernate.SqlTypes;
using Npgsql;
using NpgsqlTypes;
using Priravio.Data.NHibernate;
using Priravio.Data.Query;
using Priravio.Modular.Base;
using Priravio.Module.Settings;
using Priravio.Module.Settings.NHibernate;
using Xunit;
using Configuration = NHibernate.Cfg.Configuration;
using NHibernateUserType = NHibernate.UserTypes.IUserType;

namespace Backend.Tests;

/// <summary>
/// Rules of the data layer (027, 008, 031, 047, 038) that need no database server.
/// </summary>
public class DataTests
{
    private sealed class Preferences
    {
        public string Theme { get; set; }
        public List<int> Pinned { get; set; }
        public DateTime SavedAt { get; set; }
    }

    [Fact]
    public void A_json_column_value_is_written_as_json_text_and_read_back_as_the_same_object()
    {
        NHibernateUserType type = new UserTypeJson<Preferences>();
        var value = new Preferences { Theme = "dark", Pinned = new List<int> { 3, 1 }, SavedAt = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc) };

        using var command = new NpgsqlCommand();
        command.Parameters.Add(command.CreateParameter());
        type.NullSafeSet(command, value, 0, null);
        var json = (string)command.Parameters[0].Value;
        Assert.Contains("\"dark\"", json);

        var table = new DataTable();
        table.Columns.Add("Prefs", typeof(string));
        table.Rows.Add(json);
        using var reader = table.CreateDataReader();
        Assert.True(reader.Read());
        var back = (Preferences)type.NullSafeGet(reader, new[] { "Prefs" }, null, null);

        Assert.Equal("dark", back.Theme);
        Assert.Equal(new[] { 3, 1 }, back.Pinned);
        Assert.Equal(value.SavedAt, back.SavedAt.ToUniversalTime());
        Assert.Equal(typeof(Preferences), type.ReturnedType);
    }

    [Fact]
    public void A_null_json_column_value_is_written_as_database_null_and_read_back_as_null()
    {
        NHibernateUserType type = new UserTypeJson<Preferences>();

        using var command = new NpgsqlCommand();
        command.Parameters.Add(command.CreateParameter());
        type.NullSafeSet(command, null, 0, null);
        Assert.Equal(DBNull.Value, command.Parameters[0].Value);

        var table = new DataTable();
        table.Columns.Add("Prefs", typeof(string));
        table.Rows.Add(DBNull.Value);
        using var reader = table.CreateDataReader();
        Assert.True(reader.Read());
        Assert.Null(type.NullSafeGet(reader, new[] { "Prefs" }, null, null));
    }

    [Fact]
    public void A_json_value_that_is_not_the_column_type_fails_with_the_column_and_the_value()
    {
        NHibernateUserType type = new UserTypeJson<Preferences>();
        var table = new DataTable();
        table.Columns.Add("Prefs", typeof(string));
        table.Rows.Add("[1, 2");
        using var reader = table.CreateDataReader();
        Assert.True(reader.Read());

        var error = Assert.Throws<Priravio.Data.UserTypeDataException>(() => type.NullSafeGet(reader, new[] { "Prefs" }, null, null));
        Assert.Contains("Prefs", error.Message);
        Assert.Contains(typeof(Preferences).FullName, error.Message);
    }

    [Fact]
    public void The_postgresql_dialect_names_the_column_types_the_schema_uses()
    {
        var dialect = new CustomPostgreSqlDialect();

        Assert.Equal("vector", dialect.GetTypeName(new VectorSqlType()));
        Assert.Equal("uuid", dialect.GetTypeName(SqlTypeFactory.Guid));
        Assert.Equal("varchar", dialect.GetTypeName(SqlTypeFactory.GetString(255)));
        Assert.Equal("boolean", dialect.GetTypeName(SqlTypeFactory.Boolean));
        Assert.Equal("timestamptz", dialect.GetTypeName(SqlTypeFactory.DateTimeOffSet));
        Assert.Equal("jsonb", dialect.GetTypeName(new SqlType(DbType.Object)));
    }

    [Fact]
    public void A_vector_column_value_is_sent_as_a_pgvector_parameter()
    {
        using var command = new NpgsqlCommand();
        command.Parameters.Add(new NpgsqlParameter());
        command.Parameters.Add(new NpgsqlParameter());
        var embedding = new[] { 0.25f, -1f, 3f };

        new VectorUserType().NullSafeSet(command, embedding, 0, null);
        var parameter = command.Parameters[0];
        Assert.Equal(VectorSqlType.VectorNpgsqlDbType, parameter.NpgsqlDbType);
        Assert.Same(embedding, parameter.Value);

        VectorType.Instance.Set(command, embedding, 1, null);
        var vector = Assert.IsType<Pgvector.Vector>(command.Parameters[1].Value);
        Assert.Equal(embedding, vector.ToArray());
    }

    [Fact]
    public void The_settings_mapping_builds_the_quoted_tz_SettingItem_table_with_its_group_columns()
    {
        var configuration = new Configuration();
        configuration.SetProperty(NHibernate.Cfg.Environment.Dialect, typeof(CustomPostgreSqlDialect).AssemblyQualifiedName);
        var options = new SessionFactory { Registrations = new IDataAccessConfigurationContributor[] { new SettingsDataAccessContributor() } };

        NHibernateRegistrationExtensions.ConfigureMappings(options, configuration);
        NHibernateRegistrationExtensions.QuoteIdentifiers(configuration);
        var script = string.Join("\n", configuration.GenerateSchemaCreationScript(new CustomPostgreSqlDialect()));

        Assert.Contains("create table \"tz_SettingItem\"", script);
        Assert.Contains("\"Id\" varchar not null", script);
        foreach (var column in new[] { "\"Key\" varchar", "\"Group_Module\" varchar", "\"Group_Feature\" varchar", "\"DataType\" varchar", "\"Value\" varchar", "\"IsNullable\" boolean" })
        {
            Assert.Contains(column, script);
        }
        Assert.Contains("primary key (\"Id\")", script);
        Assert.Equal(typeof(Exceptions).AssemblyQualifiedName, configuration.GetProperty("sql_exception_converter"));
    }

    [Fact]
    public void AddNHibernate_reads_the_db_config_and_gives_each_windsor_scope_its_own_session_and_repositories()
    {
        var directory = Path.Combine(Path.GetTempPath(), "backend-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(directory);
        var configFile = Path.Combine(directory, "db.config");
        File.WriteAllText(configFile, $"""
            <?xml version="1.0" encoding="utf-8"?>
            <hibernate-configuration xmlns="urn:nhibernate-configuration-2.2">
              <session-factory>
                <property name="dialect">{typeof(CustomPostgreSqlDialect).AssemblyQualifiedName}</property>
                <property name="connection.driver_class">{typeof(CustomPostgreSqlDriver).AssemblyQualifiedName}</property>
                <property name="connection.connection_string">Host=127.0.0.1;Port=1;Database=none;Username=none</property>
                <property name="hbm2ddl.keywords">none</property>
              </session-factory>
            </hibernate-configuration>
            """);

        // The program's container: Windsor, put into the service collection before the modules register (043 WindsorServiceProviderFactory).
        var services = new ServiceCollection();
        var container = new WindsorContainer();
        services.AddSingleton<IWindsorContainer>(container);
        services.AddLogging();
        services.AddSingleton<IDataAccessConfigurationContributor, SettingsDataAccessContributor>();
        services.AddTransient<ISettingsRepository, SettingsRepository>();
        services.AddNHibernate(configFile);
        var provider = WindsorRegistrationHelper.CreateServiceProvider(container, services);

        var factory = provider.GetRequiredService<ISessionFactory>();
        Assert.IsType<SettingsRepository>(provider.GetRequiredService<ISettingsRepository>());
        Assert.Equal("tz_SettingItem", ((NHibernate.Persister.Entity.AbstractEntityPersister)factory.GetClassMetadata(typeof(SettingItemEntity))).TableName.Trim('"'));

        ISession first;
        using (var scope = provider.CreateScope())
        {
            first = scope.ServiceProvider.GetRequiredService<ISession>();
            Assert.Same(first, scope.ServiceProvider.GetRequiredService<ISession>());
            Assert.True(first.IsOpen);

            var repository = new NHibernateDao<SettingItemEntity>(factory, scope.ServiceProvider.GetRequiredService<INHibernateDataContext>());
            Assert.Same(first, repository.Session);
            Assert.Equal(typeof(SettingItemEntity), repository.EntityType);
            Assert.IsAssignableFrom<Priravio.Data.ISession>(repository.GetSessionWrapper());

            Assert.NotNull(scope.ServiceProvider.GetRequiredService<IStatelessSession>());
        }
        Assert.False(first.IsOpen);

        using (var scope = provider.CreateScope())
        {
            Assert.NotSame(first, scope.ServiceProvider.GetRequiredService<ISession>());
        }

        container.Dispose();
        Directory.Delete(directory, true);
    }

    [Fact]
    public void A_where_expression_joins_its_clauses_and_keeps_the_parameter_values_in_order()
    {
        var where = new WhereExpression()
            .And(new WhereClauseGroup("Size > :size", new QueryParameter("size", 10L)))
            .Or("Name like :name");
        where.AddParameter("name", "a%");

        Assert.Equal("Size > :size Or (Name like :name) ", where.WhereClause);
        Assert.Equal(new object[] { 10L, "a%" }, where.ParameterValues);
        Assert.Equal(2, where.Count);
    }
}
