/*
 * Fluent NHibernate mapping that binds FileSystemChange properties to columns of the
 * tz_FileSystemChange table. Lazy loading is turned off, so rows load as full objects rather than
 * proxies.
 */
using FluentNHibernate.Mapping;
using NHibernate.Type;

namespace Study.Backend.FileSystem;

class FileSystemChangeMapping : ClassMap<FileSystemChange>
{
    public FileSystemChangeMapping()
    {
        Not.LazyLoad();
        Table("tz_FileSystemChange");
        // The id is assigned by the application, not generated by the database, so each change
        // must have its Id set before it is saved.
        Id(m => m.Id).GeneratedBy.Assigned().Column("Id");
        Map(m => m.FileId).Column("FileId");
        Map(m => m.FileVersion).Column("FileVersion");
        // UtcDateTimeType stores and reads these values as UTC, and both date columns reject null.
        Map(m => m.ChangeAtUtc).Column("ChangeAtUtc").CustomType<UtcDateTimeType>().Not.Nullable();
        Map(m => m.DetectAtUtc).Column("DetectAtUtc").CustomType<UtcDateTimeType>().Not.Nullable();
        // CustomType<int> stores this value as an integer column, as for ChangeType and FileType
        // below.
        Map(m => m.DetectBy).Column("DetectBy").CustomType<int>();
        Map(m => m.Path).Column("Path");
        Map(m => m.NewPath).Column("NewPath");
        Map(m => m.StatusText).Column("StatusText");
        Map(m => m.Status).Column("Status");
        Map(m => m.ChangeType).Column("ChangeType").CustomType<int>();
        Map(m => m.FileType).Column("FileType").CustomType<int>();
        
        Map(m => m.EffectCount).Column("EffectCount");
        Map(m => m.EffectProcessedLastId).Column("EffectProcessedLastId");
        Map(m => m.EffectProcessedCount).Column("EffectProcessedCount");
        // Persisted as a byte, so its values must fit in 0 to 255.
        Map(m => m.EffectStatus).Column("EffectStatus").CustomType<byte>();

        Map(m => m.RetryCount).Column("RetryCount");
    }
}
