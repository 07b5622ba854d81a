namespace VeltaZa.Backend.FileSystem.Services
{
    using FluentNHibernate.Mapping;
    using Priravio.Data.NHibernate.FluentNHibernates;

    /// <summary>
    /// Provides FluentNHibernate mapping configuration for the
    /// <see cref="FileSystemIndexChangeState"/> entity.
    /// Defines database table mapping, column mappings, and component mapping.
    /// </summary>
    internal class DefaultFileSystemIndexChangeStateMap :
        NHibernateEntityLongMap<FileSystemIndexChangeState>
    {
        /// <summary>
        /// Initializes a new instance of the mapping class.
        /// Configures table name, ID column, property mappings, and component mapping.
        /// </summary>
        public DefaultFileSystemIndexChangeStateMap()
        {
            // Rows load eagerly without a proxy class, so members need not be virtual for lazy
            // loading.
            Not.LazyLoad();
            Table("tz_FileSystemIndexChangeState");
            Id(m => m.Id).Column("Id");
            Map(m => m.SourceId).Column("SourceId");
            Map(m => m.Status).Column("Status");
            // LastBatch lives in this same table under LastBatch_ columns; when all four are null,
            // NHibernate loads LastBatch as null.
            Component(m => m.LastBatch, batch =>
            {
                batch.Map(x => x.ChangeId).Column("LastBatch_ChangeId");
                batch.Map(x => x.FileId).Column("LastBatch_FileId");
                batch.Map(x => x.FilePath).Column("LastBatch_FilePath");
                // Values read back carry DateTimeKind.Utc.
                batch.Map(x => x.ChangeAtUtc).Column("LastBatch_ChangeAtUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            });
        }
    }
}
