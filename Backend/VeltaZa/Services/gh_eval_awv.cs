/*
 * Removes database records tied to a file, a source id or a set of file ids, using bulk HQL delete
 * statements built from entity type names instead of loading the entities. DeleteFileAsync clears
 * the per-source records, then the path index for the file's directory, and finally the file's own
 * gh_eval_awk rows. DeleteFilesInBatchesAsync splits large id sets and passes each slice to
 * DeleteFilesAsync, which removes dependent rows before the rows they point to. Every method works
 * on a session supplied by the caller.
 */
using gh_eval_akx;
using Microsoft.Extensions.Logging;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace VeltaZa.Services;
internal partial class FileIndexCleaner {
    /// <summary>
    /// The file id is also used as the source id, so rows whose SourceId equals it are cleared
    /// first and the gh_eval_awk rows are removed last.
    /// </summary>
    public static async Task DeleteFileAsync(gh_eval_bg context, gh_eval_bkg session, gh_eval_axl file, ILogger logger) {
        string fileId = file.Id;
        await DeleteSourceRecordsAsync(session, fileId);
        await DeletePathIndexAsync(context, session, file.Directory, logger);
        await DeleteBySourceAsync<gh_eval_awk>(fileId, session);
    }
    public static async Task DeleteSourceRecordsAsync(gh_eval_bkg session, string sourceId) {
        await DeleteBySourceAsync<gh_eval_atn>(sourceId, session);
        await DeleteBySourceAsync<gh_eval_auh>(sourceId, session);
        await DeleteBySourceAsync<gh_eval_atp>(sourceId, session);
        await DeleteBySourceAsync<gh_eval_a48>(sourceId, session);
        await DeleteBySourceAsync<gh_eval_axe>(sourceId, session);
        await DeleteBySourceAsync<gh_eval_a2w>(sourceId, session);
    }
    /// <summary>
    /// The entity's full type name is placed in the HQL text and the id is bound as positional
    /// parameter 0, so only the id changes between calls. Returns the count reported by
    /// ExecuteUpdateAsync.
    /// </summary>
    public static async Task<int> DeleteBySourceAsync<T>(string sourceId, gh_eval_bkg session) {
        return await session.eval_t2("delete from " + typeof(T).FullName + " where SourceId = ?").SetParameter<string>(0, sourceId).ExecuteUpdateAsync();
    }
    public static async Task DeleteDirectoryIndexAsync(string path, gh_eval_bg context, gh_eval_bkg session, ILogger logger) {
        await DeletePathIndexAsync(context, session, path, logger);
    }
    public static string GetTableName<T>(gh_eval_bkg session, gh_eval_bg context) {
        return GetTableName(typeof(T), session, context);
    }
    public static string GetTableName(Type type, gh_eval_bkg session, gh_eval_bg context) {
        return context.eval_bf(gh_eval_bky.eval_a(session, type));
    }
    public static async ValueTask DeleteFilesInBatchesAsync(gh_eval_bkg session, ICollection<string> fileIds) {
        int skip = 0;
        // Slices of 2000 keep each IN list bounded. For 4500 ids the loop sends 2000, 2000 and
        // 500, then stops on the empty fourth slice. An empty collection makes no call at all.
        int take = 2000;
        while (true) {
            string[] batch = fileIds.Skip(skip).Take(take).ToArray();
            if (batch.Length == 0) {
                break;
            }
            skip += take;
            await DeleteFilesAsync(session, batch);
        }
    }
    /// <summary>
    /// Runs five transactions that each commit separately, so if a later step fails, the earlier
    /// deletions stay committed.
    /// </summary>
    public static async ValueTask DeleteFilesAsync(gh_eval_bkg session, ICollection<string> fileIds) {
        using (ITransaction transaction = session.eval_tq(IsolationLevel.ReadUncommitted)) {
            await session.eval_t2($"delete from {typeof(gh_eval_awp).FullName} where FileId in(:fileIds)").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await transaction.CommitAsync();
        }
        using (ITransaction transaction = session.eval_tq(IsolationLevel.ReadUncommitted)) {
            await session.eval_t2($"delete from {typeof(gh_eval_a4b).FullName} where FileId in(:fileIds)").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await transaction.CommitAsync();
        }
        using (ITransaction transaction = session.eval_tq(IsolationLevel.ReadUncommitted)) {
            // The gh_eval_a4b rows linked through ChangeEffectId are deleted before the
            // gh_eval_a3u rows they reference, which the next statement removes.
            await session.eval_t2($"delete from {typeof(gh_eval_a4b).FullName} where ChangeEffectId in(select Id from {typeof(gh_eval_a3u).FullName} where File.Id in(:fileIds) )").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await session.eval_t2("delete from " + typeof(gh_eval_a3u).FullName + " where File.Id in(:fileIds)").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await transaction.CommitAsync();
        }
        using (ITransaction transaction = session.eval_tq(IsolationLevel.ReadUncommitted)) {
            // The gh_eval_a3u rows linked through ChangeId go first, then the gh_eval_a3x rows
            // they point to.
            await session.eval_t2($"delete from {typeof(gh_eval_a3u).FullName} where ChangeId in(select Id from {typeof(gh_eval_a3x).FullName} where FileId in(:fileIds) )").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await session.eval_t2($"delete from {typeof(gh_eval_a3x).FullName} where FileId in(:fileIds)").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await transaction.CommitAsync();
        }
        using (ITransaction transaction = session.eval_tq(IsolationLevel.ReadUncommitted)) {
            // Here the same file ids match gh_eval_awk by Id, and these rows are deleted only
            // after all the dependent tables above.
            await session.eval_t2("delete from " + typeof(gh_eval_awk).FullName + " where Id in(:fileIds)").SetParameterList("fileIds", fileIds).ExecuteUpdateAsync();
            await transaction.CommitAsync();
        }
    }
    internal static string SqlName(string name) {
        return name;
    }
}
