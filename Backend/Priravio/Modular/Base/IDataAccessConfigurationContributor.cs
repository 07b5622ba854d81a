using FluentNHibernate.Cfg;
using NHibernate.Cfg;

namespace Priravio.Modular.Base
{
	/// <summary>
	/// A module's part of the NHibernate set-up: called once while the session factory is built, it adds the module's
	/// mappings (and any settings) to the configuration.
	/// </summary>
	internal interface IDataAccessConfigurationContributor
	{
		void Configure(Configuration configuration, MappingConfiguration mappings);
	}
}
