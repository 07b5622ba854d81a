/*
 * Keeps three lists that callers read through accessor methods using volatile reads, plus a
 * service scope and a state object taken at construction. eval_bt swaps each list for a fresh
 * copy, bs clears them after the base reset, and Dispose releases the base and then the scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;

namespace VeltaZa.Backend.FileSystem
{
    /// <summary>
    /// 遍历索引执行器
    /// </summary>
    internal partial class gh_eval_a3s : gh_eval_arr, gh_eval_a4t, gh_eval_et, IDisposable
    {
        /// <summary>
        /// eval_bt replaces this reference rather than mutating the list, so a caller still holding
        /// an earlier reference keeps the old list.
        /// </summary>
        internal List<gh_eval_a34> eval_i = new List<gh_eval_a34>();

        [System.Runtime.CompilerServices.SpecialName]

        public List<gh_eval_a34> eval_p()
        {
            return Volatile.Read(ref eval_i);
        }

        internal List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>> eval_j = new List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>>();

        [System.Runtime.CompilerServices.SpecialName]

        public List<gh_eval_ar3<gh_eval_awk, gh_eval_ar2>> eval_o()
        {
            return Volatile.Read(ref eval_j);
        }

        internal List<gh_eval_a3g> eval_k = new List<gh_eval_a3g>();

        [System.Runtime.CompilerServices.SpecialName]

        public List<gh_eval_a3g> eval_n()
        {
            return Volatile.Read(ref eval_k);
        }

        public gh_eval_a3s(gh_eval_je engine, gh_eval_o9 configuration, gh_eval_kn source, Lucene.Net.Store.RAMDirectory ramDirectory,
            IServiceScope serviceScope, gh_eval_a5k state) : base(engine, configuration, source, ramDirectory)
        {
            _serviceScope = serviceScope;
            _state = state;
        }

        public override Task eval_bt()
        {
            // ToList builds a new list and the volatile write publishes it, so later Clear calls
            // in bs empty only the new copy.
            Volatile.Write(ref eval_i, eval_i.ToList());
            Volatile.Write(ref eval_j, eval_j.ToList());
            Volatile.Write(ref eval_k, eval_k.ToList());
            return Task.CompletedTask;
        }

        public override void bs()
        {
            base.bs();
            eval_k.Clear();
            eval_i.Clear();
            eval_j.Clear();
        }

        private readonly IServiceScope _serviceScope;

        private readonly gh_eval_a5k _state;

        [System.Runtime.CompilerServices.SpecialName]
        public gh_eval_a5k eval_mj()
        {
            return _state;
        }

        private bool _disposed;

        public override void Dispose()
        {
            // The flag makes repeated Dispose calls return early, so the base and the scope are
            // not disposed again.
            if (_disposed)
                return;
            base.Dispose();
            _serviceScope.Dispose();
            _disposed = true;
        }
    }
}
