/*
 * Maps NtfsDatabaseInfo onto the tz_NtfsDatabaseInfo table, one column per property, with Id as
 * the key.
 */
using FluentNHibernate.Mapping;

namespace VeltaZa.Backend.FileSystem.Entities;

internal class NtfsDatabaseInfoMap : ClassMap<NtfsDatabaseInfo>
{
	public NtfsDatabaseInfoMap()
	{
        base.Table("tz_NtfsDatabaseInfo");
        // Loaded eagerly, so no proxy is created and the entity needs no virtual members.
        base.Not.LazyLoad();
        base.Id(m => m.Id).Column("Id");
        base.Map(m => m.VolumeName).Column("VolumeName");
        base.Map(m => m.Date).Column("Date").CustomType<NHibernate.Type.UtcDateTimeType>();
        base.Map(m => m.EntryCount).Column("EntryCount");
        base.Map(m => m.FileCount).Column("FileCount");
        base.Map(m => m.DirectoryCount).Column("DirectoryCount");
    }
}
