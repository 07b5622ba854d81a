/*
 * Adds four Fluent NHibernate class maps to the mapping configuration when the host asks mapping
 * contributors for their mappings.
 */
using FluentNHibernate.Cfg;
using DrasaTec.Backend.Desktop;
using DrasaTec.Backend.EntityMapping.PropertyManager.FileSettings;
using NHibernate.Cfg;

namespace DrasaTec.Backend.Application.Host;

public class AppNHStartup : INHibernateMappingContributor
{
    /// <summary>
    /// The NHibernate Configuration argument is not touched; only the fluent mappings grow.
    /// </summary>
    public void AddMappingAssemblies(Configuration configuration, MappingConfiguration mapping)
    {
        mapping.FluentMappings.Add<GlobalSettingMap>();
        mapping.FluentMappings.Add<FileSettingMap>();
        mapping.FluentMappings.Add<FileAccessLogMap>();
        mapping.FluentMappings.Add<FileAccessLogPageMap>();
    }
}
