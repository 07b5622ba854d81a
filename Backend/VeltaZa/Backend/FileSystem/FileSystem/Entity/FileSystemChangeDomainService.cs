/*
 * Streams the AdditionalDataChange records that QueryByPathAsync finds under a renamed or deleted
 * directory, pairing each with the effects the change has on it. Pages of 200 are fetched lazily
 * as the caller enumerates, and progress is reported for large sets.
 */
using System.Linq;
using Priravio.Diagnostics;
using NHibernate.Linq;
using VeltaZa.Backend.FileSystem.StudyConstant;

namespace VeltaZa.Backend.FileSystem.FileSystem.Entity;

internal partial class FileSystemChangeDomainService : IDisposable
{
	public async IAsyncEnumerable<(AdditionalDataChange entity, FileSystemChangeEffects effects)> EnumerateDeletedEffectAsync(FileSystemChange change)
	{
		Assertion.Assert(change.ChangeType is FileSystemChangeType.Renamed or FileSystemChangeType.Deleted);
		Assertion.Assert(change.FileType is FileSystemType.Directory);

		int offset = 0;

		const int reportInterval = 1000;

		const int pageSize = 200;

		var path = change.Path;

		(var query, var totalCount) = await this.additionalDataChangeDomainService.QueryByPathAsync(path, this.sessionAccessor.Session);

		if (totalCount > reportInterval)
		{
			this.ReportEffectProgress(change, totalCount);
		}

		for (int skip = 0; skip < totalCount; skip += pageSize)
		{
			var page = await query.Skip(skip).Take(pageSize).ToListAsync();

			// Ends the loop early if fewer rows come back than the total count promised.
			if (page == null || page.Count == 0) break;

			offset += page.Count;

			// Because 200 divides 1000, this fires after every fifth full page, for example at
			// offsets 1000 and 2000.
			if (offset % reportInterval == 0)
			{
				this.ReportEffectProgress(change, offset, totalCount);
			}

			if (change.ChangeType == FileSystemChangeType.Renamed)
			{
				foreach (var entity in page)
				{
					var entityPath = entity.Path;
					var renamedPath = FileSystemChangePathUtility.GetRenamedPath(change, entityPath);
					var flags = AdditionalDataChangeUtility.GetFlags(entity);
					var effects = this.CreateEffect(change, entity, flags, entityPath, renamedPath);

					yield return (entity, effects);
				}
			}
			else if (change.ChangeType == FileSystemChangeType.Deleted)
			{
				foreach (var entity in page)
				{
					var flags = AdditionalDataChangeUtility.GetFlags(entity);
					// A deletion has no target path, so null goes where a rename passes its new
					// path.
					var effects = this.CreateEffect(change, entity, flags, entity.Path, null);

					yield return (entity, effects);
				}
			}
		}
	}
}
