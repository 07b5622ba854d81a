/*
 * Maps StorageDevice to table tz_Volume and loads it eagerly, without a lazy proxy.
 */
using FluentNHibernate.Mapping;

namespace DalleLor.Backend.FileSystem;

internal class StorageDeviceMap : ClassMap<StorageDevice>
{
    public StorageDeviceMap()
    {
        Not.LazyLoad();

        Table("tz_Volume");

        // Only Id and Name get columns, so the other properties are not persisted.
        Id(m => m.Id);
        Map(m => m.Name);
    }
}
