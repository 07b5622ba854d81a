/*
 * Module that registers the settings repository and the settings mapping contributor in the module
 * context's services.
 */
using Priravio.Modular.Base;
using Priravio.Modularity;

namespace Priravio.Module.Settings.NHibernate
{
	internal class SettingsNHibernateModule : ModuleBase
	{
		public override void ConfigureServices(IModuleContext context)
		{
			// Without the contributor entry, SettingItemEntityMapping would not be added to the
			// fluent mappings, so setting items would have no table mapping.
			ServiceRegistration.Register(context.GetServices(), new ServiceDefinition[]
			{
				ServiceRegistration.For<ISettingsRepository>().ImplementedBy<SettingsRepository>().Build(),
				ServiceRegistration.For<IDataAccessConfigurationContributor>().ImplementedBy<SettingsDataAccessContributor>().Build()
			});
		}
	}
}
