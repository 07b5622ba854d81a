/*
 * Runs the application's startup sequence once, on a background task that first waits for the boot
 * signal. The order is: all stores are initialized, then pre-init services, then synchronous IInit
 * services (each in its own scope), then async init services, then context-based init with a root
 * created by ModulePaths, then post-init services. Each phase resolves its services through
 * ResolveServices, which passes non-empty lists to the IStartupServiceListBuilder. The outcome,
 * with a trace object and any exception, is stored in Global and handed on through mStartupSource
 * so waiters see the result or the failure.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NHibernate;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DrasaTec.Backend.Application.Host;
using Priravio.Startup.Init;
using VeltaZa;
using VeltaZa.Common;
using Priravio;

internal class StartupInitializeManager : IStartupInitializeManager
{
	const bool Lock = false;

	private Task<TaskErrorAuditLog> mInitTask;
	private readonly IServiceScopeFactory ScopeFactory;
	private readonly ILogger<StartupInitializeManager> Logger;
	private readonly BootCompletionAwaiter AppLifetime;
	private readonly IServiceProvider ServiceProvider;
	private readonly ModulePaths DatabaseSessionScopeFactory;
	private readonly IStartupServiceListBuilder TransientEntityFactory;

	/// <summary>
	/// Resolves every dependency from the given provider, including the IServiceProvider itself,
	/// and forwards them to the full constructor.
	/// </summary>
	public StartupInitializeManager(IServiceProvider provider) : this(
		provider.GetRequiredService<IServiceProvider>(),
		provider.GetRequiredService<IServiceScopeFactory>(),
		provider.GetRequiredService<ILogger<StartupInitializeManager>>(),
		provider.GetRequiredService<BootCompletionAwaiter>(),
		provider.GetRequiredService<ModulePaths>(),
		provider.GetRequiredService<IStartupServiceListBuilder>()
	)
	{
	}

	/// <summary>
	/// Lets WaitForStartupAsync hand out a task before StartupAsync has been called; it is
	/// completed from inside the startup task.
	/// </summary>
	private readonly TaskCompletionSource<TaskErrorAuditLog> mStartupSource = new();
	public StartupInitializeManager(
		IServiceProvider provider,
		IServiceScopeFactory scopeFactory,
		ILogger<StartupInitializeManager> logger,
		BootCompletionAwaiter applicationLifetime,
		ModulePaths databaseSessionScopeFactory,
		IStartupServiceListBuilder transientEntityFactory)
	{
		this.ScopeFactory = scopeFactory;
		this.ServiceProvider = provider;
		this.Logger = logger;
		this.AppLifetime = applicationLifetime;
		this.DatabaseSessionScopeFactory = databaseSessionScopeFactory;
		this.TransientEntityFactory = transientEntityFactory;
	}

	/// <summary>
	/// Before StartupAsync runs, mInitTask is null, so callers get the source task; afterwards they
	/// get the running startup task itself.
	/// </summary>
	public Task<TaskErrorAuditLog> WaitForStartupAsync() => mInitTask ?? mStartupSource.Task;

	public TaskErrorAuditLog Global { get; set; }

	/// <summary>
	/// Starts the asynchronous operation and returns the startup task.
	/// </summary>
	public Task<TaskErrorAuditLog> StartupAsync(BackgroundTaskOwner sender, IServiceScopeContext e)
	{
		// The status callback only logs the stopping state; it does not stop or cancel
		// initialization.
		sender.OnStatusChanged(state =>
		{
			if (state == BackgroundTaskStatus.Stopping)
			{
				Console.Out.WriteLine("EngineManager stopping...");
			}
		});
		return mInitTask = Task.Run(async () =>
		{
			// Nothing is entered or initialized until the boot awaiter completes, so startup
			// services can rely on the host having finished booting.
			await AppLifetime.WaitForBootAsync();
			using var context = sender.Enter();
			try
			{
				// Calls the private overload, with the task owner cast to a cancellation check so
				// each phase loop can stop between services.
				var ret = await this.StartupAsync((ICancellationCheck)sender, e);
				this.Global = ret;
				gh_eval_wr.TrySetResult<TaskErrorAuditLog>(mStartupSource, ret);
				return ret;
			}
			catch (Exception ex)
			{
				gh_eval_wr.TrySetException<TaskErrorAuditLog>(mStartupSource, ex);
				// The exception is logged and rethrown, so it faults both mStartupSource and the
				// returned task.
				Logger.LogError(ex, "Error startup application, {Message}", ex.Message);
				throw;
			}
		}, sender.GetCancellationToken());
	}

	/// <summary>
	/// Global is assigned on both the success and failure paths, and in both the trace object is
	/// built from the same diagnostics, so a failed startup still records how far it got.
	/// </summary>
	private async Task<TaskErrorAuditLog> StartupAsync(ICancellationCheck scope, IServiceScopeContext context)
	{
		var ret = new TaskErrorAuditLog();
		await ServiceProvider.GetRequiredService<AllStoresInitializer>().InitializeAllAsync(context);
		var trace = DiagnosticsExtensions.GetDiagnostics<StartupInitializeManager>(context, this);
		try
		{
			ServiceScopeContextExtensions.GetRequiredService<IStatelessSession>(context);
			await this.InitializeAsync(scope, context, trace);
		}
		catch (Exception ex)
		{
			ret.TraceObject = DiagnosticsExtensions.CreateTraceObject(trace);
			ret.Exception = ex;
			this.Global = ret;
			this.Logger.LogError(ex, "Startup initialize error {Message}", ex.Message);
			throw;
		}
		ret.TraceObject = DiagnosticsExtensions.CreateTraceObject(trace);
		this.Global = ret;
		return ret;
	}

	/// <summary>
	/// Phase order matters: PreInitAsync services finish before any IInit runs, and AfterInitAsync
	/// runs only after every earlier phase has completed without throwing.
	/// </summary>
	private async Task InitializeAsync(ICancellationCheck scope, IServiceScopeContext context, IDiagnostics trace)
	{
		await this.PreInitAsync(context);

		// IInit services run synchronously in list order, with a cancellation check before each
		// one, so a cancel stops the loop before the next service starts.
		var list = ResolveServices<IInit>(context, "Init", ServiceScopeContextExtensions.GetServices<IInit>(context));
		if (list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (scope.IsCancelled())
				{
					scope.ThrowCancelled();
				}
				InitService(trace, list[i].GetService(), i, list.Count);
			}
		}

		await this.InitAsync(context);
		// A fresh root from ModulePaths.CreateRoot is the single context instance shared by every
		// IInitWithContext<NamedValue> service.
		await this.ProcessInitAsync<NamedValue>(scope, context, DatabaseSessionScopeFactory.CreateRoot());
		await this.AfterInitAsync(context);
	}

	/// <summary>
	/// Gives each IInit call its own diagnostics span and a new DI scope, so scoped services it
	/// resolves do not leak into the others.
	/// </summary>
	private void InitService(IDiagnostics trace, IInit service, int index, int count)
	{
		var name = service.GetType().FullName ?? service.GetType().Name;
		IDiagnostics span = null;
		IServiceScope scope = null;
		IDisposable context = null;
		try
		{
			span = ((IDiagnosticsProvider)trace).CreateDiagnostics<IInit>(service, "InitAsync");
			scope = ScopeFactory.CreateScope();
			context = (IDisposable)ServiceScopeContextExtensions.GetServiceScopeContext(scope);
			service.b5((IServiceScopeContext)context);
		}
		catch (Exception ex)
		{
			// The span is null when CreateDiagnostics itself threw, so in that case the error is
			// only rethrown.
			if (span != null)
			{
				((ILogger)span).LogError(ex, "Error InitAsync for " + service.GetType().Name + ":" + ex.Message);
			}
			throw;
		}
		finally
		{
			// Disposal runs in reverse order of creation; DisposeItem skips nulls, so a failure
			// partway through disposes only what was created.
			DisposeItem(context, name, "context");
			DisposeItem(scope, name, "scope");
			DisposeItem((IDisposable)span, name, "trace");
		}
	}

	private void DisposeItem(IDisposable item, string name, string kind)
	{
		if (item == null)
		{
			return;
		}
		item.Dispose();
	}

	private async Task InitAsync(IServiceScopeContext context)
	{
		// InitSub1 and ProcessInitSub1 return null here, so StartupPhaseHelper gets no per-index
		// or per-service callbacks for this phase.
		var list = ResolveServices<IAsyncInitService>(context, "InitAsync",
			StartupPhaseHelper.EnumeratePhaseServices<IAsyncInitService>(ServiceScopeContextExtensions.GetServices<IAsyncInitService>(context),
				InitSub1("InitAsync"), ProcessInitSub1<IAsyncInitService>("InitAsync")));
		if (list.Count > 0)
		{
			// Services are awaited one after another; the first failure is logged with its service
			// type and ends the whole startup.
			foreach (var item in list)
			{
				try
				{
					await item.GetService().InitAsync(context);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error InitAsync for {Name}", item.GetServiceType().FullName);
					throw;
				}
			}
		}
	}

	/// <summary>
	/// 应用初始化任务
	/// </summary>
	private async Task PreInitAsync(IServiceScopeContext context)
	{
		var list = ResolveServices<IPreInit>(context, "PreInitAsync",
			StartupPhaseHelper.EnumeratePhaseServices<IPreInit>(ServiceScopeContextExtensions.GetServices<IPreInit>(context),
				InitSub1("PreInitAsync"), ProcessInitSub1<IPreInit>("PreInitAsync")));
		if (list.Count > 0)
		{
			foreach (var item in list)
			{
				try
				{
					await item.GetService().PreInitAsync(context);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error PreInitAsync for {Name}", item.GetServiceType().FullName);
					throw;
				}
			}
		}
	}

	private async Task AfterInitAsync(IServiceScopeContext context)
	{
		var list = ResolveServices<IPostInit>(context, "AfterInitAsync",
			StartupPhaseHelper.EnumeratePhaseServices<IPostInit>(ServiceScopeContextExtensions.GetServices<IPostInit>(context),
				InitSub1("AfterInitAsync"), ProcessInitSub1<IPostInit>("AfterInitAsync")));
		if (list.Count > 0)
		{
			foreach (var item in list)
			{
				try
				{
					await item.GetService().AfterInitAsync(context);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error AfterInitAsync for {Name}", item.GetServiceType().FullName);
					throw;
				}
			}
		}
	}

	private Action<int> InitSub1(string Name)
	{
		return null;
	}

	private Action<int, TClass> ProcessInitSub1<TClass>(string PhaseName)
	{
		return null;
	}

	/// <summary>
	/// The phase name is "InitAsync&lt;" plus the context type's full name plus "&gt;". Unlike the
	/// other async phases, this list does not go through StartupPhaseHelper, and cancellation is
	/// checked before each service.
	/// </summary>
	protected async Task ProcessInitAsync<TContext>(ICancellationCheck scope, IServiceScopeContext context, TContext initContext)
		where TContext : IInitContext
	{
		var name = "InitAsync<" + typeof(TContext).FullName + ">";
		var list = ResolveServices<IInitWithContext<TContext>>(context, name, ServiceScopeContextExtensions.GetServices<IInitWithContext<TContext>>(context));
		if (list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (scope.IsCancelled())
				{
					scope.ThrowCancelled();
				}
				var item = list[i];
				try
				{
					await item.GetService().InitAsync(initContext);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error InitAsync for {Name}", item.GetServiceType().Name);
					throw;
				}
			}
		}
	}

	private IReadOnlyList<StartupServiceEntry<TService>> ResolveServices<TService>(IServiceScopeContext context, string phaseName, IEnumerable<TService> services)
		where TService : class
	{
		// A null or empty sequence returns an empty array without calling the list builder;
		// otherwise the materialized list is passed to BuildList with true.
		var list = services != null ? services.ToList() : null;
		if (list != null && list.Count > 0)
		{
			return TransientEntityFactory.BuildList<TService>(list, true);
		}
		return Array.Empty<StartupServiceEntry<TService>>();
	}
}
