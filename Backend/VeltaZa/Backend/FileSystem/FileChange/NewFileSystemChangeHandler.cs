/*
 * Streams pending effect records page by page and pairs each with its converted element when the
 * element's version is older than the record's file version. Records are filtered by the context
 * and ordered by Id. When a last processed Id exists, only later records with status 0 or 2 are
 * kept. Each matched element, and each record while tracking is active, is added to the shared
 * state once before the pair is yielded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Collections.Pooled;
using NHibernate.Linq;

namespace VeltaZa.Backend.FileSystem.FileChange;

internal partial class NewFileSystemChangeHandler : IDisposable
{
    /// <summary>
    /// 遍历受影响目录下的结果
    /// </summary>
    private static async IAsyncEnumerable<EffectElementInfo> EnumerateEffectAsync(
        GetEffectFileContext context,
        EffectStateHolder state,
        int effectCount,
        StateToken<bool> recordTracking,
        EffectThreadData effectThreadData)
    {
        // Ordering by Id keeps Skip/Take paging stable from one page to the next.
        IQueryable<EffectRecord> storedProcedureQuery =
            from x in EffectRecordQueries.FilterPending(state.GetEffectRecordQuery(), context)
            orderby x.Id
            select x;
        if (context.EffectProcessedLastId.HasValue)
        {
            storedProcedureQuery =
                from x in storedProcedureQuery
                where x.Id > context.EffectProcessedLastId && (x.Status == 0 || x.Status == 2)
                select x;
        }

        var effectRemainCount = storedProcedureQuery.Count();
        // The remaining pending count must not exceed the effectCount passed in.
        Priravio.Diagnostics.Assertion.Assert(effectRemainCount <= effectCount);
        var effectLimit = 500;
        var effectOffset = 0;
        while (true)
        {
            // Pages hold 500 records, and an empty page ends the loop. For example, 1200 records
            // are read at offsets 0, 500 and 1000, and the read at 1500 comes back empty.
            var records = await storedProcedureQuery.Skip(effectOffset).Take(effectLimit).ToListAsync();
            if (records == null || records.Count <= 0)
            {
                break;
            }

            // The pooled list is disposed at the end of each page, so elements are only looked up
            // within that page.
            using var elements = EffectElementConverter.ToElements(records).ToPooledList();
            if (elements is { Count: > 0 })
            {
                foreach (var record in records)
                {
                    // Matching is by path, so a record whose path produced no element is skipped.
                    var element = elements.FirstOrDefault(x => x.Path == record.Path);
                    if (element == null)
                    {
                        continue;
                    }

                    // An element whose version equals or exceeds the record's file version is
                    // already current.
                    if (element.Version >= record.FileVersion)
                    {
                        continue;
                    }

                    // The contains checks stop duplicates from entering the shared state.
                    if (!state.ContainsElement(element))
                    {
                        state.AddElement(element);
                    }

                    if (recordTracking.IsActive() && !state.ContainsRecord(record))
                    {
                        state.AddRecord(record);
                    }

                    var info = new EffectElementInfo(effectThreadData, record, element);
                    yield return info;
                }
            }

            effectOffset += effectLimit;
        }
    }
}
