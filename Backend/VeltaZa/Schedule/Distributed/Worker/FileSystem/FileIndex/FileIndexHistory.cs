/*
 * Keeps the latest index snapshot per volume in an NHibernate table. GetHistory reads every stored
 * row and keeps the newest per volume name, while Save replaces the whole table in one
 * transaction. Save writes rows with fresh GUID ids, so ids read back differ from those loaded
 * earlier.
 */
using System.Collections.Immutable;
using NHibernate;
using NHibernate.Linq;

namespace Veltaza.Schedule.Distributed.Worker.FileSystem.FileIndex;

/// <summary>
/// 历史快照查询
/// </summary>
internal class FileIndexHistory : IFileIndexHistory<FileIndexHistoryResult>
{
    private readonly IPersistenceCore _persistenceCore;
    private readonly ISession _session;

    public FileIndexHistory(IPersistenceCore persistenceCore, ISession session)
    {
        _persistenceCore = persistenceCore;
        _session = session;
    }

    public async Task<FileIndexHistoryResult> GetHistory()
    {
        var fileIndexList = await _session.Query<FileIndexFileNode>().ToListAsync();
        if (fileIndexList == null)
        {
            return new FileIndexHistoryResult();
        }

        var fileIndex = new FileIndexHistoryResult();
        // Rows are grouped by VolumeName and the one with the greatest Date is kept, so a volume
        // with rows at two dates yields only the later row; DateKey is recomputed from that date
        // because it is not stored.
        fileIndex.Init(fileIndexList.ToLookup(x => x.VolumeName).Select(x => x.OrderByDescending(a => a.Date).First()).ToDictionary(x => x.VolumeName, x => new FileIndexVolumeHistory
        {
            History = new FileIndexVolumeHistoryNode(x.VolumeName, x.Id, x.Date)
            {
                DateKey = FileIndexVolumeHistoryNode.GetDateKey(x.Date),
                Date = x.Date,
                VolumeName = x.VolumeName,
                EntryCount = x.EntryCount,
                DirectoryCount = x.DirectoryCount,
                FileCount = x.FileCount
            }
        }).ToImmutableDictionary());
        return fileIndex;
    }

    public async Task Save(FileIndexHistoryResult fileIndexHistory)
    {
        var items = fileIndexHistory?.GetVolumeHistory()?.Values.Select(x => x.History).Select(ToFileIndexFileNode).ToArray();

        // The bulk delete and the inserts share this transaction, so the table is replaced in one
        // commit. A null input or volume map leaves items null, and the commit then only empties
        // the table.
        using var trans = _session.BeginTransaction(System.Data.IsolationLevel.ReadUncommitted);

        // 先清空旧快照
        await _session.CreateQuery("delete from " + typeof(FileIndexFileNode).FullName).ExecuteUpdateAsync();

        // 插入新快照
        if (items != null && items.Length != 0)
        {
            foreach (var item in items)
            {
                _session.Save(item);
            }

            await _session.FlushAsync();
        }

        await trans.CommitAsync();
    }

    public static FileIndexFileNode ToFileIndexFileNode(FileIndexVolumeHistoryNode node)
    {
        return new FileIndexFileNode()
        {
            Id = Guid.NewGuid().ToString(),
            Date = node.Date,
            VolumeName = node.VolumeName,
            EntryCount = node.EntryCount,
            DirectoryCount = node.DirectoryCount,
            FileCount = node.FileCount
        };
    }
}
