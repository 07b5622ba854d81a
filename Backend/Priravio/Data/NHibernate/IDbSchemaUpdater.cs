namespace Priravio.Data.NHibernate;

/// <summary>
/// Adds a module's tables to the NHibernate configuration and mappings.
/// </summary>
internal interface IDbSchemaUpdater
{
    void Update(global::NHibernate.Cfg.Configuration configuration, FluentNHibernate.Cfg.MappingConfiguration mapping);
}
