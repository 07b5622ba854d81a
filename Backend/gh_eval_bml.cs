/*
 * NHibernate mapping that eagerly loads gh_eval_atp rows from tz_FileSystemIndexSetupState and
 * flattens LastBatch into LastBatch_ prefixed columns.
 */
using System;

internal class gh_eval_atr : gh_eval_nq<gh_eval_atp>
	{
		public gh_eval_atr()
		{
			Not.LazyLoad();
			Table("tz_FileSystemIndexSetupState");

			Id(m => m.Id).Column("Id");
			Map(m => m.SourceId).Column("SourceId");
			Map(m => m.Status).Column("Status");
			// The column length is declared as 1000 characters.
			Map(m => m.StatusText).Column("StatusText").Length(1000);

			Component(m => m.LastBatch, delegate(FluentNHibernate.Mapping.ComponentPart<gh_eval_atv> part)
			{
				part.Map(x => x.FileId).Column("LastBatch_FileId");
				part.Map(x => x.FilePath).Column("LastBatch_FilePath");
				// UtcDateTimeType marks these timestamps as UTC when they are read back.
				part.Map(x => x.FileDateUtc).Column("LastBatch_FileDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
				part.Map(x => x.FetchAtUtc).Column("LastBatch_FetchAtUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
            });
		}
	}
