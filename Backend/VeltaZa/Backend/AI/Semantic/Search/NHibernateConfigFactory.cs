/*
 * Builds and caches an NHibernate session factory and an Npgsql data source that share one
 * PostgreSQL connection string. The factory uses custom driver and dialect classes, and every
 * injected mapping contributor adds its mappings before they are applied. The data source builder
 * reads its connection string from a stateless session, so requesting the data source first also
 * builds the session factory if none was supplied.
 */
using System.Collections.Generic;
using FluentNHibernate.Cfg;
using NHibernate;
using NHibernate.Cfg.Loquacious;
using NHibernate.Dialect;
using NHibernate.Driver;
using Npgsql;

namespace VeltaZa.Backend.AI.Semantic.Search;

using NHibernate.Cfg;

using Pgvector;

internal class NHibernateConfigFactory
{
	private ISessionFactory _sessionFactory;

	private IEnumerable<INHibernateMappingContributor> _enumerable;

	private NpgsqlDataSource? _dataSource;

	private NpgsqlDataSourceBuilder? _dataSourceBuiler;

	/// <summary>
	/// A non-null injected session factory is used as is; BuildSessionFactory runs only when null
	/// is passed.
	/// </summary>
	public NHibernateConfigFactory(IEnumerable<INHibernateMappingContributor> mappingContributors, ISessionFactory sessionFactory)
	{
		_enumerable = mappingContributors;
		_sessionFactory = sessionFactory;
	}

	public NpgsqlDataSource GetDataSource()
	{
		return _dataSource ??= GetDataSourceBuilder().Build();
	}

	public NpgsqlDataSourceBuilder GetDataSourceBuilder()
	{
		if(_dataSourceBuiler is not null)
		{
			return _dataSourceBuiler;
		}

		// The session is opened only to read its connection's string and is disposed before the
		// method returns.
		using var session = GetSessionFactory().OpenStatelessSession();

		var dataSourceBuilder = new NpgsqlDataSourceBuilder(session.Connection.ConnectionString);
		dataSourceBuilder.UseVector();
		_dataSourceBuiler = dataSourceBuilder;
		return dataSourceBuilder;
	}

	public ISessionFactory GetSessionFactory()
	{
		return _sessionFactory ??= BuildSessionFactory();
	}

	private ISessionFactory BuildSessionFactory()
	{
		Configuration configuration = new Configuration();
		configuration.DataBaseIntegration(static (DbIntegrationConfigurationProperties db) => {
			db.Driver<CustomPostgreSqlDriver>();
			db.Dialect<CustomPostgreSqlDialect>();
			db.ConnectionString = "Host=127.0.0.1;Port=5432;Database=test;User ID=r;Password=;Include Error Detail=true;";
			CustomPostgreSqlDriver.ConnectionString = db.ConnectionString;
		});
		MappingConfiguration mappingConfiguration = new MappingConfiguration();
		foreach(var contributor in _enumerable)
		{
			contributor.ConfigureMapping(configuration, mappingConfiguration);
		}
		// Mappings are applied only after all contributors have run, so every contributor's
		// mappings end up in the built factory.
		mappingConfiguration.Apply(configuration);
		return configuration.BuildSessionFactory();
	}
}
