/*
 * Tracks image entries keyed by image id in a store state, with one path that updates an existing
 * entry and one that adds a new one. Each path first checks the current state's collection for the
 * id and throws if it is missing (update) or already present (add). It then passes eval_b a
 * function that builds the next state from eval_d() with the changed collection.
 */
using System;
using System.Threading.Tasks;

internal class gh_eval_ut : gh_eval_bg4<gh_eval_ur>
{
	private NHibernate.ISession session;

	public gh_eval_ut(gh_eval_bhx<gh_eval_ur> store, gh_eval_bhw context, NHibernate.ISession session)
		: base(store, context)
	{
		this.session = session;
	}

	public void a()
	{
	}

	/// <summary>
	/// 更新图像。
	/// </summary>
	/// <param name="imageId">图像主键。</param>
	/// <param name="image">图像。</param>
	/// <returns>异步任务。</returns>
	public async Task eval_a(gh_eval_mz imageId, gh_eval_us image)
	{
		// The lookup reads the current state before the state change is queued; an unknown id
		// throws rather than being added.
		if (!((gh_eval_bik<gh_eval_ur>)this).eval_ap().eval_a().TryGetValue(imageId, out var item))
		{
			throw gh_eval_yx.eval_a(new InvalidOperationException($"{imageId} not exists"));
		}
		// The found entry is changed first, and this same instance is then written back under
		// imageId with SetItem.
		item.eval_a(image);
		await eval_b(state =>
		{
			gh_eval_ur next = state.eval_d();
			next.eval_a(state.eval_a().SetItem(imageId, item));
			return next;
		}, default(gh_eval_bhv));
	}

	public async Task eval_b(gh_eval_mz imageId)
	{
	}

	/// <summary>
	/// 新增图像。
	/// </summary>
	/// <param name="imageId">图像主键。</param>
	/// <returns>异步任务。</returns>
	public async Task eval_a(gh_eval_mz imageId)
	{
		// Duplicate ids are rejected here, so the Add below is reached only for an id that was
		// absent at check time.
		if (((gh_eval_bik<gh_eval_ur>)this).eval_ap().eval_a().TryGetValue(imageId, out _))
		{
			throw gh_eval_yx.eval_a(new InvalidOperationException($"{imageId} already exists"));
		}
		gh_eval_uu item = new gh_eval_uu(imageId);
		await eval_b(state =>
		{
			gh_eval_ur next = state.eval_d();
			next.eval_a(state.eval_a().Add(imageId, item));
			return next;
		}, default(gh_eval_bhv));
	}
}
