/*
 * Handles calls about a source folder by passing them to other eval_a overloads, together with a
 * blockers service taken from a dependency scope. One entry point checks the source status before
 * it runs, one opens a scope to get blockers, and one records a failed readiness check. The
 * failure path loads the stored record first and stops if none exists.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using eval;
using eval_a;
using eval_b;
using eval_c;
using eval_d;
using eval_h;
using eval_i;
using eval_j;
using Microsoft.Extensions.DependencyInjection;
using Veltaza;

internal partial class gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a0p, gh_eval_aam
{
	/// <summary>
	/// Sources that are Removing or Removed throw before any work. Any other status calls the
	/// three-argument overload with false; aik.a converts its element, and aik.b receives that
	/// value before it is returned.
	/// </summary>
	public async Task<gh_eval_beu<int>> eval_a(gh_eval_axl source, gh_eval_abb blockers)
	{
		gh_eval_a0w status = source.Status;
		if (status == gh_eval_a0w.Removing)
		{
			throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException("源文件夹已在删除中，如遇卡住，尝试重启引擎"));
		}
		if (status == gh_eval_a0w.Removed)
		{
			throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException("源文件夹已删除"));
		}
		gh_eval_be7<int> element = await this.eval_a(source, blockers, false);
		gh_eval_beu<int> result = this.aik.a<int>((gh_eval_be9<int>)element);
		this.aik.b<int>(result);
		return result;
	}

	/// <summary>
	/// The scope lasts only for this call, so the blockers it resolves are disposed in the finally
	/// block.
	/// </summary>
	public async Task eval_a(gh_eval_axl source)
	{
		IServiceScope scope = null;
		try
		{
			scope = this.aih.eval_f9();
			gh_eval_abb blockers = scope.ServiceProvider.GetRequiredService<gh_eval_abb>();
			await this.eval_a(source, blockers, gh_eval_a01.eval_b());
		}
		finally
		{
			if (scope != null)
			{
				scope.Dispose();
			}
		}
	}

	public async Task eval_a(gh_eval_axl source, Exception exception)
	{
		IServiceScope scope = null;
		string text = gh_eval_avc.eval_b(gh_eval_y0.eval_b(exception));
		scope = this.aih.eval_f9();
		try
		{
			gh_eval_abb blockers = scope.ServiceProvider.GetRequiredService<gh_eval_abb>();
			gh_eval_a0i record = await gh_eval_bky.eval_b(gh_eval_bkv.eval_b(blockers)).eval_ss<gh_eval_a0i>(source.Id, default(CancellationToken));
			if (record == null)
			{
				// If there is no stored record for source.Id, the method returns without recording
				// the failure; the finally block still disposes the scope.
				return;
			}
			gh_eval_at8 setup = scope.ServiceProvider.GetRequiredService<gh_eval_at8>();
			gh_eval_a01 result = gh_eval_a01.eval_a("SourceDirectoryReadyCheckFailed", text);
			gh_eval_atq task = this.aiq.eval_c(source);
			// A Completed source, or a task from aiq whose status is Completed, only gets the
			// failure result recorded. Otherwise setup receives the error text and the status
			// becomes SetupFail. For example, a source that is not Completed and has no task gives
			// false, so the SetupFail path runs.
			bool flag;
			if (source.Status == gh_eval_a0w.Completed)
			{
				flag = true;
			}
			else if (task == null)
			{
				flag = false;
			}
			else
			{
				flag = task.Status == gh_eval_pe.Completed;
			}
			if (flag)
			{
				await this.eval_a(source, blockers, result);
				return;
			}
			await setup.eval_a(source, text);
			await this.eval_a(source, blockers, gh_eval_a0w.SetupFail, text, result);
		}
		finally
		{
			if (scope != null)
			{
				scope.Dispose();
			}
		}
	}
}
