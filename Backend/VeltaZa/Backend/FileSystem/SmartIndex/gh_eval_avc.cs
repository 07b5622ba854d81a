/*
 * Starts removal of a smart-index entry and returns a task describing it. CreateRemovalTaskAsync
 * resolves the entry, finds its index row by id in a read-committed transaction, and marks that
 * row Removing. It saves, flushes and commits before awaiting eval_a with the options, and only
 * logs an error when no row matches. NotifyHandlersAsync awaits the handlers held in a context,
 * one after another.
 */
using System.Data;
using Microsoft.Extensions.Logging;
using NHibernate;
using Priravio.Data.Nh;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.FileSystem.Dtos;
using VeltaZa.Backend.Indexing.Contracts;
using VeltaZa.Backend.Storage.Enums;

namespace VeltaZa.Backend.FileSystem.SmartIndex;

internal partial class gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a0p, gh_eval_aam
{
    private static async Task NotifyHandlersAsync(gh_eval_abb context, gh_eval_axl entry)
    {
        // A null or empty handler array both mean there is nothing to notify.
        var handlers = gh_eval_aba.eval_c<gh_eval_a1v[]>(context);
        if (handlers == null)
        {
            return;
        }

        if (handlers.Length <= 0)
        {
            return;
        }

        // Each handler is awaited before the next starts, in array order, so an exception stops
        // the remaining handlers.
        for (var i = 0; i < handlers.Length; i++)
        {
            await handlers[i].eval_nr(entry);
        }
    }

    private async Task<gh_eval_be7<int>> CreateRemovalTaskAsync(gh_eval_axl entry, gh_eval_abb context, bool flag)
    {
        var state = new eval_m();
        state.ajv = entry;
        state.eval_d = this;
        var session = gh_eval_bky.eval_b(gh_eval_bkv.eval_b(context));

        // Prefers the stored entry matched by eval_h and falls back to the passed entry; the id
        // and directory below come from whichever is chosen.
        state.eval_e = ((gh_eval_bik<gh_eval_a1a>)aij).eval_ap().eval_d().FirstOrDefault(state.eval_h) ?? state.ajv;
        state.b = state.eval_e.Id;
        state.eval_c = state.eval_e.Directory;

        var related = ((gh_eval_bik<gh_eval_a1a>)aij).eval_ap().eval_d().FirstOrDefault(state.eval_b);

        var options = new gh_eval_a05();
        options.eval_g(state.eval_e);
        options.eval_f(related);
        options.eval_f(flag);
        state.eval_g = options;

        using (var transaction = session.eval_tq(IsolationLevel.ReadCommitted))
        {
            var index = session.uf<gh_eval_a0i>().FirstOrDefault(x => x.Id == state.b);

            if (index != null)
            {
                index.Status = gh_eval_a0w.Removing;
                await session.eval_sc(index, default);
                await session.eval_r0(default);
                // The commit finishes before eval_a runs with the options.
                await transaction.CommitAsync();
                await eval_a(state.eval_g);
            }
            else
            {
                ail.LogError("源文件夹不存在或已被移除 '{Directory}'", state.eval_c);
            }
        }

        var key = a(state.eval_e);
        gh_eval_bev item = default;

        // The item joins the options list only when eval_d returns true for this key.
        if (aik.eval_d(key, ref item))
        {
            state.eval_g.eval_f().Add(item);
        }

        // The task's value comes from eval_a on the id, even when no index row was found.
        state.eval_f = eval_a(state.b);
        return new gh_eval_be7<int>(state.eval_f, gh_eval_bfl.eval_a("删除智能索引", state.eval_e.Directory), state.eval_b);
    }
}
