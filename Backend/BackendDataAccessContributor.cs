using FluentNHibernate.Cfg;
using Priravio.Modular.Base;

/// <summary>
/// The back end's own tables in the session factory: the performance setting (tz_PerformanceSetting).
/// </summary>
internal class BackendDataAccessContributor : IDataAccessConfigurationContributor
{
    public void Configure(NHibernate.Cfg.Configuration configuration, MappingConfiguration mappings)
    {
        mappings.FluentMappings.Add<VeltaZa.FileSystem.PerformanceModeSettingMap>();
    }
}
