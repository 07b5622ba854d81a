using FluentNHibernate.Cfg;

namespace VeltaZa.DatabaseMigration;

/// <summary>
/// Maps the migration versions (tz_Migration, <see cref="MigrationModelMap"/>) into a session factory, for
/// <see cref="DatabaseMigrationManager"/>.
/// </summary>
class DatabaseMigrationDataAccessContributor : Priravio.Modular.Base.IDataAccessConfigurationContributor
{
	public void Configure(NHibernate.Cfg.Configuration configuration, MappingConfiguration mappings)
	{
		mappings.FluentMappings.Add<MigrationModelMap>();
	}
}
