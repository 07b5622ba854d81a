/*
 * Adds the settings entity mapping to the Fluent NHibernate mapping options; the NHibernate
 * Configuration argument is left unchanged.
 */
using System.Diagnostics.CodeAnalysis;
using FluentNHibernate.Cfg;
using NHibernate.Cfg;
using Priravio.Modular.Base;

namespace Priravio.Module.Settings.NHibernate
{
	[ExcludeFromCodeCoverage]
	internal class SettingsDataAccessContributor : IDataAccessConfigurationContributor
	{
		public void Configure(Configuration cfgOptions, MappingConfiguration mappingOptions)
		{
			mappingOptions.FluentMappings.Add< SettingItemEntityMapping>();
		}
	}
}
