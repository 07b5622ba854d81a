/*
 * Runs directory operations as named, keyed jobs through aik.eval_f and keeps a state that holds
 * entries and directories side by side. Touching a directory updates the entry's length, times and
 * hash and dispatches an entry action, unless the content is recognised as audio. Cleaning by
 * directory handles each matching volume in one of two ways, then dispatches a
 * "RevokeDeleteVolumeStatus" action for it. The add and remove reducers change both lists with the
 * same item, so the two stay in step.
 */
using Priravio.Data;
using Priravio.Redux.Contracts;
using Priravio.Redux.Session;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VeltaZa.Backend.FileSystem.VirtualEntity.Contracts;
using VeltaZa.Backend.FileSystem.VirtualEntity.Sessions.Actions;
using VeltaZa.Backend.FileSystem.VirtualEntity.Sessions.States;
using VeltaZa.Backend.FileSystem.VirtualVolume.Sessions.Actions;
using VeltaZa.Backend.FileSystem.VirtualVolume.Sessions.AsyncActions;
using VeltaZa.Backend.FileSystem.VirtualVolume.Sessions.States;
using VeltaZa.Backend.Indexing.Contracts.Models;
using VeltaZa.Backend.Indexing.Contracts.Resources;
using VeltaZa.Common.Extensions;

namespace VeltaZa.Backend.FileSystem.VirtualDirectory
{
    internal partial class gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a0p, gh_eval_aam
    {
        internal static string a(gh_eval_axl entry)
        {
            return gh_eval_avv.eval_a(entry);
        }

        /// <summary>
        /// Passes false as the flag, which reaches gh_eval_ddy.eval_a together with the directory.
        /// </summary>
        public async Task<gh_eval_beu<int>> eval_mw(gh_eval_axl entry, gh_eval_abb content)
        {
            return await eval_a(entry, content, false).ConfigureAwait(false);
        }

        /// <summary>
        /// The job name and key are both built from the directory, and the same key is passed again
        /// to the dispatched action.
        /// </summary>
        internal async Task<gh_eval_be7<int>> eval_a(gh_eval_axl entry, gh_eval_abb content, bool flag)
        {
            var options = new gh_eval_bfn();
            options.eval_b(gh_eval_bfm.eval_f);
            return await aik.eval_f<int>(new gh_eval_be7<int>(new gh_eval_bfo(
                "TouchDirectory_" + entry.Directory,
                gh_eval_bfl.eval_a("TouchDirectory", entry.Directory),
                options),
                async context =>
            {
                // The update and dispatch happen only when the audio type is Unknown. For
                // recognised audio the entry is left unchanged and its current length is returned.
                if (MediaMetaInfo.eval_b(content.Buffer) == MediaMetaInfo.AudioType.Unknown)
                {
                    entry.eval_a(content.Length, content.CreatedTime, content.ModifiedTime);
                    entry.MemoryHash = content.MemoryHash;
                    // The dispatched action carries the path, the file name from Path.GetFileName
                    // (for example "a/b/c" gives "c"), ModifiedTime in both time slots and the new
                    // length. Both the dispatch and its result are awaited before the length is
                    // returned.
                    await (await gh_eval_bcu.eval_a(gh_eval_afg.Default).Dispatch(new gh_eval_b08<string>(
                        entry.Directory, entry.eval_le(), Path.GetFileName(entry.Directory), entry.eval_hd(),
                        entry.ModifiedTime, entry.ModifiedTime, entry.Length, gh_eval_ddy.eval_a(entry.Directory, flag), gh_eval_bfl.eval_a("TouchDirectory", entry.Directory)), gh_eval_ds.eval_a(context))).eval_a().ConfigureAwait(false);
                }
                return entry.Length;
            })).ConfigureAwait(false);
        }

        /// <summary>
        /// The job's result is always 0, so callers learn only that the job finished.
        /// </summary>
        Task<int> eval_a(string directory, bool checkVolumeType)
        {
            var options = new gh_eval_bfn();
            options.eval_b(gh_eval_bfm.eval_e);
            return aik.eval_f<int>(new gh_eval_be7<int>(
                new gh_eval_bfo("CleanAllByDirectory_" + directory,
                gh_eval_bfl.eval_a("CleanAllByDirectory", directory),
                options),
            async context =>
            {
                var volumes = (await eval_aaj().ConfigureAwait(false)).eval_c(directory);
                await volumes.eval_w<gh_eval_bc2>(async volume =>
                {
                    // This branch is taken only when checkVolumeType is true and the volume passes
                    // the type test. Otherwise the volume is removed by dispatching a query.
                    if (checkVolumeType && volume.eval_a(gh_eval_ce.eval_j<gh_eval_dd>(gh_eval_duc.EntityType), gh_eval_by.eval_d, gh_eval_awj.eval_a<string>(volume.eval_a("TypeSupportAppendVolume"), gh_eval_ad9.eval_h, gh_eval_bet.Empty).eval_p).eval_p)
                    {
                        new gh_eval_avm(aik).eval_a(volume.eval_f());
                    }
                    else
                    {
                        // A directory starting with "v" is matched by display name without that
                        // first character, so "vMusic" matches "Music".
                        await (await gh_eval_bcu.eval_a(gh_eval_aff.Default).Dispatch(new gh_eval_afx(
                            directory.StartsWith("v")
                            ? gh_eval_eev.eval_a<gh_eval_byx>(gh_eval_bf4.eval_h<gh_eval_dd>(gh_eval_duc.DisplayName, directory.Substring(1)))
                            : gh_eval_eev.eval_a<gh_eval_byx>(gh_eval_bf4.eval_h<gh_eval_dd>(gh_eval_duc.DisplayName, directory)))).ConfigureAwait(false)).eval_a().ConfigureAwait(false);
                    }
                    var settings = gh_eval_ayo.Default;
                    settings.eval_ae(gh_eval_awl.eval_b);
                    // Runs for every volume after either branch. It wraps the same key the job
                    // uses.
                    await (await gh_eval_bcu.eval_a(gh_eval_aff.Default).Dispatch(new gh_eval_agf<string>("RevokeDeleteVolumeStatus", directory, true,
                        gh_eval_bd7.eval_c(gh_eval_bfl.eval_a("CleanAllByDirectory", directory)), gh_eval_ds.eval_a(context))).ConfigureAwait(false)).eval_a().ConfigureAwait(false);
                }).ConfigureAwait(false);
                return 0;
            }));
        }

        public Task<gh_eval_a1a> eval_a(gh_eval_a05 action)
        {
            return eval_b<gh_eval_a05>(action, state =>
            {
                var current = action.eval_d();
                // A comparison result of 0 means the directories match, so adding the same folder
                // twice throws.
                var existing = current.FirstOrDefault(item => gh_eval_ac1.eval_d(item.Directory, state.Directory) == 0);
                if (existing != null) throw new InvalidOperationException(((gh_eval_ah9)this.g).eval_j1("文件夹 '{0}' 已存在", existing.Directory));
                // Any existing item that passes the eval_f test against the new directory blocks
                // the add, so nested folders are rejected.
                var parent = current.FirstOrDefault(item => gh_eval_ac1.eval_f(item.Directory, state.eval_f().Directory));
                if (parent != null) throw new InvalidOperationException(((gh_eval_ah9)this.g).eval_j1("由于已添加父级文件夹 '{0}'，暂不支持嵌套文件夹 '{1}'", parent.Directory, state.eval_f().Directory));
                // Both checks run before anything is added, so a rejected action leaves the state
                // unchanged.
                var updatedEntries = action.eval_a();
                var updatedDirectories = action.eval_d();
                updatedEntries = updatedEntries.Add(state.eval_f());
                updatedDirectories = updatedDirectories.Add(state.eval_f());
                return action.eval_a(updatedEntries).eval_d(updatedDirectories);
            }, gh_eval_bhv.Update);
        }

        /// <summary>
        /// Removal has no checks and takes the same item from both lists.
        /// </summary>
        public Task<gh_eval_a1a> eval_a(gh_eval_a07 action)
        {
            return eval_b<gh_eval_a07>(action, state =>
            {
                var updatedEntries = action.eval_a();
                var updatedDirectories = action.eval_d();
                updatedEntries = updatedEntries.Remove(state.eval_f());
                updatedDirectories = updatedDirectories.Remove(state.eval_f());
                return action.eval_a(updatedEntries).eval_d(updatedDirectories);
            }, gh_eval_bhv.Update);
        }

        /// <summary>
        /// Appends a suffix, so "x" becomes "x.Remove".
        /// </summary>
        public static string eval_a(string value)
        {
            return value + ".Remove";
        }
    }
}
