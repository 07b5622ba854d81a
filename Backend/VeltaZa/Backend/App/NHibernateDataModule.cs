using Microsoft.Extensions.DependencyInjection;
using Priravio.Data.NHibernate;
using Priravio.Modularity;
using Priravio.Module.Settings.NHibernate;
using VeltaZa.Backend.Application.Startup;

namespace VeltaZa.Backend.App;

/// <summary>
/// The data access of the profile's database: NHibernate over the profile's db.config, which the boot writes, and the
/// settings kept in it.
/// </summary>
[DependsOn(typeof(SettingsNHibernateModule))]
internal class NHibernateDataModule : PriravioModule
{
    public override void ConfigureServices(ServiceConfigurationContext context)
    {
        base.ConfigureServices(context);
        var profileDirectory = EnvironmentInfo.GetProfileDirectory(context.Configuration);
        context.Services.AddNHibernate(Path.Combine(profileDirectory.Path, "db.config"));
    }
}
