/*
 * Maps ignore rules eagerly to table tz_FileSystemIgnore, with FilterType stored in column
 * IgnoreType and CreatedAt stored as UTC; AnalyzeLevel and Description are not persisted.
 */
using FluentNHibernate.Mapping;
using NHibernate.Type;

namespace VeltaZa.Backend.FileSystem.Mappings;

internal class FileSystemIgnoreMap: ClassMap<FileSystemIgnore>
{
    public FileSystemIgnoreMap()
    {
        Not.LazyLoad();
        Table("tz_FileSystemIgnore");
        Id(m => m.Id);
        Map(m => m.Expression);
        Map(m => m.FilterType).Column("IgnoreType");
        Map(m => m.CreatedAt).CustomType<UtcDateTimeType>();
        Map(m => m.SourceId);
        Map(m => m.FilterFlags);
    }
}
