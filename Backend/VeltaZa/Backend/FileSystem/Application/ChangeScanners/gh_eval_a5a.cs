/*
 * Persists change-scan state by converting between an in-memory dictionary of ChangeScanItem
 * values and ChangeScanRecord rows through an NHibernate session. Saving inserts or updates one
 * record per item by Id, then flushes once. Loading reads every record, keeps one active record
 * per directory, maps each back to an item and keys the result by Id. Both directions use the
 * mapper from the injected provider.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using NHibernate;
using Priravio.Ddd.Application;
using Priravio.Redux.Store;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.FileSystem.FileChange.ChangeDetect;
using VeltaZa.FileSystem.FileChange.Events;
using VeltaZa.FileSystem.FileChange.Events.Implementation;
using Priravio.Ddd.AppService;
using Priravio.Ddd.Domain.Aggregate;
using AutoMapper;
namespace VeltaZa.Backend.FileSystem.Application.ChangeScanners;
/// <summary>
/// 更改扫描状态的存储
/// 实现把扫描状态从数据库读取并保存到数据库中去
/// </summary>
internal class ChangeScanStateStore : IStateStore<ChangeScanState>
{
    private readonly ISession session;
    private readonly IEntityRepository<ChangeScanRecord> repository;
    private readonly IObjectMapperProvider mapperProvider;
    public async Task SaveAsync(ChangeScanState state)
    {
        var b = state.ChangeScans;
        // A null dictionary means there is nothing to save, so the method returns without
        // flushing.
        if (b is null)
        {
            return;
        }
        foreach (var c in b.Values)
        {
            // A null result means no row exists for this Id, which selects insert rather than
            // update.
            ChangeScanRecord d = session.Get<ChangeScanRecord>(c.Id);
            if (d is null)
            {
                d = new ChangeScanRecord(c);
                // The constructor receives the item, and the mapping then copies the item's fields
                // onto the new record.
                mapperProvider.GetMapper().Map<ChangeScanItem, ChangeScanRecord>(c, d);
                await session.SaveAsync(d);
            }
            else
            {
                mapperProvider.GetMapper().Map<ChangeScanItem, ChangeScanRecord>(c, d);
                await session.UpdateAsync(d);
            }
        }
        // A single flush at the end writes all pending inserts and updates together.
        await session.FlushAsync();
    }
    public async Task<ChangeScanState> LoadAsync()
    {
        // A null repository result is treated as an empty list.
        var b = await repository.GetAllAsync() ?? new List<ChangeScanRecord>();

        // Per directory, only the Pending or InProgress record with the earliest BeginDate is
        // kept. Directories where every record has another status are dropped.
        var c = b.GroupBy(d => d.Directory)
            .Select(d => new
            {
                Group = d,
                first = d.Where(e => e.Status == FileSystemChangeDetectStatus.Pending || e.Status == FileSystemChangeDetectStatus.InProgress)
                    .OrderBy(e => e.BeginDate)
                    .FirstOrDefault()
            })
            .Where(d => d.first != null)
            .Select(d => new
            {
                Entry = d,
                state = this.ToItem(d.first)
            })
            .Select(d => d.state)
            .ToArray();

            // ToImmutableDictionary throws if two kept items share the same Id.
            return new ChangeScanState
            {
                ChangeScans = c.ToImmutableDictionary(d => d.Id, d => d)
            };     
    }
    private  ChangeScanItem ToItem(ChangeScanRecord record)
    {
      // A directory process state still marked InProgress is reset to Unknow before mapping, so
      // the loaded item does not report that work as running. The record object itself is changed.
      if(record.DirectoryProcessState != null && record.DirectoryProcessState.Status == DirectoryProcessStatus.InProgress)
        {
            record.DirectoryProcessState.Status = DirectoryProcessStatus.Unknow;
        };
       return  mapperProvider.GetMapper().Map<ChangeScanRecord, ChangeScanItem>(record);
    }
    public ChangeScanStateStore(ISession session, IEntityRepository<ChangeScanRecord> repository, IObjectMapperProvider mapperProvider)
    {
        this.session = session;
        this.repository = repository;
        this.mapperProvider = mapperProvider;
    }

}
