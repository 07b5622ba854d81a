/*
 * Retries indexing for a source and applies a new runtime state. RetryIndexingAsync rejects
 * sources that are being removed or already removed, then calls eval_c and eval_a with Setup. It
 * inspects the source directory and fetch-setup records and starts fetch and index work through
 * aik only where a record is missing or not completed. It returns those tasks alongside the
 * source. UpdateRuntimeStateAsync saves the state to the stored document when it changed, then
 * updates the request and dispatches a reducer with Notify.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using System.Collections.Immutable;
using Microsoft.Extensions.DependencyInjection;
using Collections.Pooled;
using Priravio.AspNetCore;
using VeltaZa.Backend.FileSystem.Contracts;
using VeltaZa.Backend.Search.Contracts;
using VeltaZa.Backend.Startup;
using Priravio.AspNetCore.EnterpriseApplication;
using Priravio.Core;
using Priravio.Data;
using Priravio.Ddd.AppService;
using Priravio.DependencyInjection;
using Priravio.Extensions;
using Priravio.Immutable.Data.NHibernate;
using Priravio.Monitor;
using Priravio.Redux;
using Priravio.Startup.Init;
using Priravio.Templates;
using Priravio.Threading;
using VeltaZa.Backend.Indexing.Contracts;
using Microsoft.AspNetCore.SignalR;
using NHibernate.Linq;
using NHibernate.Util;
using VeltaZa.Common;


namespace VeltaZa.Backend.FileSystem;

internal partial class gh_eval_avc : gh_eval_bg4<gh_eval_a1a>, gh_eval_a0p, gh_eval_aam
{
	private async Task<gh_eval_a0h> RetryIndexingAsync(gh_eval_axl request, gh_eval_abb scope)
	{
		gh_eval_a0w status = request.Status;
		// Both Removing and Removed block a retry, and any other status goes ahead.
		if (status == gh_eval_a0w.Removing || status == gh_eval_a0w.Removed)
		{
			throw gh_eval_yx.eval_a<InvalidOperationException>(new InvalidOperationException("源文件夹正在删除或已删除，不能重试索引"));
		}
		await this.eval_c(request);
		await this.eval_a(request, scope, gh_eval_a0w.Setup, null, gh_eval_a01.eval_b());
		gh_eval_axg fetchSetup = gh_eval_aba.eval_b<gh_eval_ase>(scope).eval_d(request);
		gh_eval_asf setupService = gh_eval_aba.eval_b<gh_eval_asf>(scope);
		gh_eval_at8 directoryScanner = gh_eval_aba.eval_b<gh_eval_at8>(scope);
		gh_eval_atq sourceDirectory = this.aiq.eval_c(request);
		// A directory that is already Completed needs no work, so the result carries only Source
		// and both tasks stay null.
		if (sourceDirectory != null && ((gh_eval_no<gh_eval_pe>)sourceDirectory).Status == gh_eval_pe.Completed)
		{
			await this.eval_a(request, scope, gh_eval_a0w.Completed, null, gh_eval_a01.eval_b());
			return new gh_eval_a0h
			{
				Source = request
			};
		}
		gh_eval_beu<gh_eval_axe> fetchTask = null;
		// With no setup record, the request-only overload starts a fresh fetch. An existing record
		// is reused unless it is already Completed, and in that case FetchTask stays null.
		if (fetchSetup == null)
		{
			fetchTask = this.aik.a<gh_eval_axe>(this.eval_a(request, default(gh_eval_bfo?)));
			this.aik.b<gh_eval_axe>(fetchTask);
		}
		else if (fetchSetup.Status != gh_eval_pe.Completed)
		{
			// Canceled throws instead of retrying. Failed is first passed to setupService by its
			// Id, then the fetch restarts from that record.
			if (fetchSetup.Status == gh_eval_pe.Canceled)
			{
				throw new OperationCanceledException("fetch setup state for '" + request.Directory + "' was canceled");
			}
			if (fetchSetup.Status == gh_eval_pe.Failed)
			{
				await setupService.eval_a(fetchSetup.Id, request);
			}
			fetchTask = this.aik.a<gh_eval_axe>(this.eval_a(request, fetchSetup, default(gh_eval_bfo?)));
			this.aik.b<gh_eval_axe>(fetchTask);
		}
		// A failed directory is rescanned first. If the rescan returns Completed, the check below
		// skips indexing.
		if (sourceDirectory != null && ((gh_eval_no<gh_eval_pe>)sourceDirectory).Status == gh_eval_pe.Failed)
		{
			sourceDirectory = await directoryScanner.eval_b(request, sourceDirectory);
		}
		gh_eval_beu<gh_eval_ps> indexTask;
		// If the directory is Completed, indexTask is null. An existing directory that is not
		// completed is indexed from that record. A null directory makes eval_b start indexing from
		// the request alone.
		if (sourceDirectory != null && ((gh_eval_no<gh_eval_pe>)sourceDirectory).Status == gh_eval_pe.Completed)
		{
			indexTask = null;
		}
		else if (sourceDirectory != null)
		{
			indexTask = this.aik.a<gh_eval_ps>(this.eval_a(request, sourceDirectory, default(gh_eval_bfo?)));
			this.aik.b<gh_eval_ps>(indexTask);
		}
		else
		{
			indexTask = this.aik.a<gh_eval_ps>(this.eval_b(request, default(gh_eval_bfo?)));
			this.aik.b<gh_eval_ps>(indexTask);
		}
		return new gh_eval_a0h
		{
			Source = request,
			FetchTask = fetchTask,
			IndexTask = indexTask
		};
	}

	private async Task UpdateRuntimeStateAsync(gh_eval_axl request, gh_eval_a01 runtimeState, gh_eval_abb scope)
	{
		// The closure captures the request and the state for the reducer that is dispatched at the
		// end.
		gh_eval_avc.eval_h closure = new gh_eval_avc.eval_h();
		closure.eval_a = request;
		closure.eval_b = runtimeState;
		gh_eval_bke usecase = gh_eval_bky.eval_b(gh_eval_bkv.eval_b(scope));
		gh_eval_a0i sourceDocument = await usecase.eval_ss<gh_eval_a0i>(request.Id, default(CancellationToken));
		// If the document is missing, the method returns without updating the request or
		// dispatching anything.
		if (sourceDocument == null)
		{
			return;
		}
		// The document is saved and eval_r0 is called only when gh_eval_a0n.eval_a reports a
		// difference. Equal states skip the write but still update the request and dispatch.
		if (!gh_eval_a0n.eval_a(sourceDocument.RuntimeState, runtimeState))
		{
			sourceDocument.RuntimeState = runtimeState;
			await usecase.eval_sc(sourceDocument, default(CancellationToken));
			await usecase.eval_r0(default(CancellationToken));
		}
		request.RuntimeState = runtimeState;
		await this.eval_b(new Func<gh_eval_a1a, gh_eval_a1a>(closure.eval_d), gh_eval_bhv.Notify);
	}
}
