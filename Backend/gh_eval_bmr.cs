/*
 * NHibernate mapping that eagerly loads gh_eval_atn rows from tz_FileSystemIndexDeleteState, with
 * LastBatch stored in LastBatch_ prefixed columns.
 */
using System;

internal class gh_eval_atl : gh_eval_nq<gh_eval_atn>
	{
		public gh_eval_atl()
		{
			Not.LazyLoad();
			Table("tz_FileSystemIndexDeleteState");

			Id(m => m.Id).Column("Id");
			// No column is named here, so the column name comes from the property name.
			Map(m => m.SourceId);
			Map(m => m.Status);
			Component(m => m.LastBatch, delegate(FluentNHibernate.Mapping.ComponentPart<gh_eval_atv> part)
			{
				part.Map(x => x.FileId).Column("LastBatch_FileId");
				part.Map(x => x.FilePath).Column("LastBatch_FilePath");
				// The batch timestamps go through UtcDateTimeType, so they read back as UTC
				// values.
				part.Map(x => x.FileDateUtc).Column("LastBatch_FileDateUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
				part.Map(x => x.FetchAtUtc).Column("LastBatch_FetchAtUtc").CustomType<NHibernate.Type.UtcDateTimeType>();
			});
		}
	}
