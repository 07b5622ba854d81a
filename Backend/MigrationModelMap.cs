/*
 * Maps MigrationModel to the tz_Migration table, loaded eagerly, with only Id and Version
 * persisted as columns.
 */
using FluentNHibernate.Mapping;

internal class MigrationModelMap
  : ClassMap<MigrationModel>
{
  public MigrationModelMap()
  : base()
  {
    Not.LazyLoad();
    Table("tz_Migration");
    Id(m => m.Id);
    Map(m => m.Version);
  }
}
