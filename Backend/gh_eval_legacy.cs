/*
 * Maps gh_eval_awp onto table tz_FileSystemError, loaded eagerly, with ids the caller assigns.
 */
using FluentNHibernate.Mapping;
using NHibernate.Type;

internal class gh_eval_a3e : ClassMap<gh_eval_awp>
{
    public gh_eval_a3e()
    {
        Not.LazyLoad();
        Table("tz_FileSystemError");
        Id(m => m.Id).GeneratedBy.Assigned();
        Map(m => m.FileId);
        Map(m => m.FileVersion);
        // Stored as an int column.
        Map(m => m.FileType).CustomType<int>();
        Map(m => m.Path);
        Map(m => m.Type);
        // Read and written as UTC.
        Map(m => m.CreatedAtUtc).CustomType<UtcDateTimeType>();
    }
}
