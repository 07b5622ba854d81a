/*
 * Maps the change-scan state entity to the tz_FileSystemChangeScanState table with
 * FluentNHibernate, one column per property, and links the process state through a foreign key.
 */
using FluentNHibernate.Mapping;

using NHibernate.Type;

namespace VeltaZa.Backend.FileSystem;

internal class FileSystemChangeScanStateEntityMap : ClassMap<FileSystemChangeScanStateEntity>
{
   #region 构造函数(1 个)

   public FileSystemChangeScanStateEntityMap()
   {
      Table("tz_FileSystemChangeScanState");
      // Loads the entity directly instead of as a lazy proxy.
      Not.LazyLoad();
      Id(m => m.Id).Column("Id");
      Map(m => m.SourceId).Column("SourceId");
      Map(m => m.Directory).Column("Directory");
      Map(m => m.Status).Column("Status");
      // Both date columns use UtcDateTimeType, so stored dates are treated as UTC.
      Map(m => m.BeginDate).Column("BeginDate").CustomType<UtcDateTimeType>();
      Map(m => m.LastDetectTime).Column("LastDetectTime").CustomType<UtcDateTimeType>();
      // Many-to-one link: the column holds the id of the related DirectoryProcessStateEntity row.
      References(m => m.DirectoryProcessState).Column("DirectoryProcessStateId");
   }

   #endregion
}
