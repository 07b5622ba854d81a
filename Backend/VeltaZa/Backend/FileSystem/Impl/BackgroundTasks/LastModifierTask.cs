/*
 * Persists a volume's latest modification record, then mirrors it into shared state. ComputeAsync
 * deletes and re-saves the volume's history in one transaction, and only after the commit
 * dispatches an update to the state map, so a database failure throws before any dispatch.
 */
using System;
using System.Threading.Tasks;
using NHibernate;
using NHibernate.Linq;
using Priravio.Startup.Init;
using System.Data;
using System.Linq;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.LastModifier.Models;
using VeltaZa.Backend.FileSystem.Impl.BackgroundTasks.Outbox.Repository;
using VeltaZa.Backend.FileSystem.Impl.Manager;
using VeltaZa.Backend.FileSystem.Impl.Manager.Impl.LastModifier;

namespace VeltaZa.Backend.FileSystem.Impl.BackgroundTasks;

/// <summary>
/// 记录卷的最后修改
/// </summary>
partial class LastModifierTask : AbstractRedisBackgroundTask<LastModifierInfo>, IDisposable
{
    private readonly SessionProvider _SessionFactory;

    public LastModifierTask(IReduxStore<LastModifierInfo> store, IBackgroundTaskQueue queue, SessionProvider sessionFactory)
        : base(store, queue)
    {
        _SessionFactory = sessionFactory;
    }

    #region Public members

    public async Task<LastModifierInfo> ComputeAsync(ComputeArg input)
    {
        var session = ((IProvider<ISession>)_SessionFactory).Get();
        // If any step throws before the commit, disposing the uncommitted transaction rolls back
        // the delete too.
        using (var tx = session.BeginTransaction(IsolationLevel.ReadUncommitted))
        {
            //删除历史
            var delHistory = await session.CreateQuery(
              $"delete from {typeof(LastModifierHistory).FullName} where VolumeName = ?")
            .SetParameter(0, input.Volume.Name)
            .ExecuteUpdateAsync();
            //保存
            var last = LastModifierHistoryHelper.Create(input.Volume);

            // Saved after the delete so the new row is not removed along with the old ones.
            await session.SaveAsync(last);

            await session.FlushAsync();

            await tx.CommitAsync();
        }

        // SetItem adds or overwrites only this volume's key and keeps other volumes' entries;
        // state.Values must not be null.
        return await DispatchAsync(input, state => new LastModifierInfo
        {
            Values = state.Values.SetItem(input.Volume.Name, new LastModifierVolumeState { Volume = input.Volume })
        }, DispatchMode.Default);
    }
    #endregion

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Releases nothing; a subclass may override it.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }
}
