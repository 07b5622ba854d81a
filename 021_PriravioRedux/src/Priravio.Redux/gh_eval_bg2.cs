using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using PelreTor.Redux;
using Priravio;
using Priravio.Redux;

namespace LCU.State.API.Priravio
{
	internal class gh_eval_bg2<T> : gh_eval_bhp<T> where T : class, new()
	{
		public gh_eval_bg2(gh_eval_bhx<T> store)
		{
			this.store = store;
		}

		public virtual IEnumerable<gh_eval_bhj<T>> eval_p0(gh_eval_bib<T> context)
		{
			return null;
		}

		public virtual IEnumerable<gh_eval_bhl<T>> eval_p1(gh_eval_bhi<T> context)
		{
			return null;
		}

		public virtual IEnumerable<gh_eval_bgz<T>> eval_md(gh_eval_bh2<T> context)
		{
			return null;
		}

		public gh_eval_bhg<TOther, T> Connect<TOther>(gh_eval_bg5<TOther> feature) where TOther : class, new()
		{
			gh_eval_bhg<TOther, T> result = new gh_eval_bhg<TOther, T>(feature, this.store);
			return result;
		}

		protected readonly gh_eval_bhx<T> store;
	}
}
