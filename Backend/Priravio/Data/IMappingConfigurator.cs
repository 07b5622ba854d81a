using NHibernate.Cfg;
using Priravio.Core;

#nullable enable

namespace Priravio.Data
{
    /// <summary>
    /// Represents a Mapping Configurator interface
    /// </summary>
    interface IMappingConfigurator
    {
        /// <summary>
        /// Writes mapping configuration into the configuration object
        /// </summary>
        /// <param name="nhibernateConfiguration">The NHibernate configuration</param>
        /// <param name="mappingConfiguration">The Fluent mapping configuration</param>
        void ConfigureMapping(global::NHibernate.Cfg.Configuration nhibernateConfiguration, FluentNHibernate.Cfg.MappingConfiguration mappingConfiguration);
    }
}
