/*
 * Maps the change-effect entity to the tz_FileSystemChangeEffect table with lazy loading turned
 * off and caller-assigned ids, storing FileType and Status as integers.
 */
using FluentNHibernate.Mapping;
using System;

namespace Study.Backend.FileSystem.Entities
{
    internal class FileSystemChangeEffectMap : ClassMap<FileSystemChangeEffectEntity>
    {
        [NonSerialized]
        private static readonly string _changeEffectTableName = "tz_FileSystemChangeEffect";
        #region Ctor

        public FileSystemChangeEffectMap()
        {
            Not.LazyLoad();

            Table(_changeEffectTableName);
            // With the Assigned generator NHibernate creates no id, so Id must be set before the
            // entity is saved.
            Id(m => m.Id)
                .GeneratedBy.Assigned()
                .Column("Id");
            Map(m => m.ChangeId).Column("ChangeId");
            References(m => m.File).Column("FileId");
            Map(m => m.FileType).Column("FileType").CustomType<int>();
            Map(m => m.FileVersion).Column("FileVersion");
            // The entity's Path property is stored in the OldPath column, alongside NewPath.
            Map(m => m.Path).Column("OldPath");
            Map(m => m.NewPath).Column("NewPath");
            Map(m => m.RetryCount).Column("RetryCount");
            Map(m => m.Status).Column("Status").CustomType<int>();
        }

        #endregion
    }
}
