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

internal class gh_eval_gu : gh_eval_b3
{
	const bool Lock = false;

	private Task<TaskErrorAuditLog> mInitTask;
	private readonly IServiceScopeFactory ScopeFactory;
	private readonly ILogger<gh_eval_gu> Logger;
	private readonly gh_eval_bde AppLifetime;
	private readonly IServiceProvider ServiceProvider;
	private readonly ModulePaths DatabaseSessionScopeFactory;
	private readonly gh_eval_bnl TransientEntityFactory;

	public gh_eval_gu(IServiceProvider provider) : this(
		provider.GetRequiredService<IServiceProvider>(),
		provider.GetRequiredService<IServiceScopeFactory>(),
		provider.GetRequiredService<ILogger<gh_eval_gu>>(),
		provider.GetRequiredService<gh_eval_bde>(),
		provider.GetRequiredService<ModulePaths>(),
		provider.GetRequiredService<gh_eval_bnl>()
	)
	{
	}

	private readonly TaskCompletionSource<TaskErrorAuditLog> mStartupSource = new();
	public gh_eval_gu(
		IServiceProvider provider,
		IServiceScopeFactory scopeFactory,
		ILogger<gh_eval_gu> logger,
		gh_eval_bde applicationLifetime,
		ModulePaths databaseSessionScopeFactory,
		gh_eval_bnl transientEntityFactory)
	{
		this.ScopeFactory = scopeFactory;
		this.ServiceProvider = provider;
		this.Logger = logger;
		this.AppLifetime = applicationLifetime;
		this.DatabaseSessionScopeFactory = databaseSessionScopeFactory;
		this.TransientEntityFactory = transientEntityFactory;
	}

	public Task<TaskErrorAuditLog> eval_b4() => mInitTask ?? mStartupSource.Task;

	public TaskErrorAuditLog Global { get; set; }

	/// <summary>
	/// Starts the asynchronous operation and returns the startup task.
	/// </summary>
	public Task<TaskErrorAuditLog> StartupAsync(BackgroundTaskOwner sender, gh_eval_abb e)
	{
		sender.eval_d(state =>
		{
			if (state == gh_eval_be3.Stopping)
			{
				Console.Out.WriteLine("EngineManager stopping...");
			}
		});
		return mInitTask = Task.Run(async () =>
		{
			await AppLifetime.eval_a();
			using var context = sender.g();
			try
			{
				var ret = await this.StartupAsync((gh_eval_bez)sender, e);
				this.Global = ret;
				gh_eval_wr.eval_a<TaskErrorAuditLog>(mStartupSource, ret);
				return ret;
			}
			catch (Exception ex)
			{
				gh_eval_wr.eval_a<TaskErrorAuditLog>(mStartupSource, ex);
				Logger.LogError(ex, "Error startup application, {Message}", ex.Message);
				throw;
			}
		}, sender.eval_ae());
	}

	private async Task<TaskErrorAuditLog> StartupAsync(gh_eval_bez scope, gh_eval_abb context)
	{
		var ret = new TaskErrorAuditLog();
		await ServiceProvider.GetRequiredService<gh_eval_b1>().eval_a(context);
		var trace = DiagnosticsExtensions.eval_a<gh_eval_gu>(context, this);
		try
		{
			gh_eval_aba.eval_b<IStatelessSession>(context);
			await this.InitializeAsync(scope, context, trace);
		}
		catch (Exception ex)
		{
			ret.TraceObject = DiagnosticsExtensions.eval_b(trace);
			ret.Exception = ex;
			this.Global = ret;
			this.Logger.LogError(ex, "Startup initialize error {Message}", ex.Message);
			throw;
		}
		ret.TraceObject = DiagnosticsExtensions.eval_b(trace);
		this.Global = ret;
		return ret;
	}

	private async Task InitializeAsync(gh_eval_bez scope, gh_eval_abb context, gh_eval_bd6 trace)
	{
		await this.PreInitAsync(context);

		var list = ResolveServices<IInit>(context, "Init", gh_eval_aba.eval_a<IInit>(context));
		if (list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (scope.eval_o9())
				{
					scope.eval_pa();
				}
				InitService(trace, list[i].eval_e(), i, list.Count);
			}
		}

		await this.InitAsync(context);
		await this.ProcessInitAsync<NamedValue>(scope, context, DatabaseSessionScopeFactory.eval_b());
		await this.AfterInitAsync(context);
	}

	private void InitService(gh_eval_bd6 trace, IInit service, int index, int count)
	{
		var name = service.GetType().FullName ?? service.GetType().Name;
		gh_eval_bd6 span = null;
		IServiceScope scope = null;
		IDisposable context = null;
		try
		{
			span = ((gh_eval_bd7)trace).eval_on<IInit>(service, "InitAsync");
			scope = ScopeFactory.CreateScope();
			context = (IDisposable)gh_eval_aba.eval_a(scope);
			service.b5((gh_eval_abb)context);
		}
		catch (Exception ex)
		{
			if (span != null)
			{
				((ILogger)span).LogError(ex, "Error InitAsync for " + service.GetType().Name + ":" + ex.Message);
			}
			throw;
		}
		finally
		{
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

	private async Task InitAsync(gh_eval_abb context)
	{
		var list = ResolveServices<gh_eval_bgr>(context, "InitAsync",
			gh_eval_aaj.eval_a<gh_eval_bgr>(gh_eval_aba.eval_a<gh_eval_bgr>(context),
				InitSub1("InitAsync"), ProcessInitSub1<gh_eval_bgr>("InitAsync")));
		if (list.Count > 0)
		{
			foreach (var item in list)
			{
				try
				{
					await item.eval_e().eval_bn(context);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error InitAsync for {Name}", item.eval_d().FullName);
					throw;
				}
			}
		}
	}

	/// <summary>
	/// 应用初始化任务
	/// </summary>
	private async Task PreInitAsync(gh_eval_abb context)
	{
		var list = ResolveServices<IPreInit>(context, "PreInitAsync",
			gh_eval_aaj.eval_a<IPreInit>(gh_eval_aba.eval_a<IPreInit>(context),
				InitSub1("PreInitAsync"), ProcessInitSub1<IPreInit>("PreInitAsync")));
		if (list.Count > 0)
		{
			foreach (var item in list)
			{
				try
				{
					await item.eval_e().eval_pi(context);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error PreInitAsync for {Name}", item.eval_d().FullName);
					throw;
				}
			}
		}
	}

	private async Task AfterInitAsync(gh_eval_abb context)
	{
		var list = ResolveServices<IPostInit>(context, "AfterInitAsync",
			gh_eval_aaj.eval_a<IPostInit>(gh_eval_aba.eval_a<IPostInit>(context),
				InitSub1("AfterInitAsync"), ProcessInitSub1<IPostInit>("AfterInitAsync")));
		if (list.Count > 0)
		{
			foreach (var item in list)
			{
				try
				{
					await item.eval_e().eval_py(context);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error AfterInitAsync for {Name}", item.eval_d().FullName);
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

	protected async Task ProcessInitAsync<TContext>(gh_eval_bez scope, gh_eval_abb context, TContext initContext)
		where TContext : gh_eval_bgu
	{
		var name = "InitAsync<" + typeof(TContext).FullName + ">";
		var list = ResolveServices<gh_eval_bgt<TContext>>(context, name, gh_eval_aba.eval_a<gh_eval_bgt<TContext>>(context));
		if (list.Count > 0)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (scope.eval_o9())
				{
					scope.eval_pa();
				}
				var item = list[i];
				try
				{
					await item.eval_e().eval_bz(initContext);
				}
				catch (Exception ex)
				{
					Logger.LogError(ex, "Error InitAsync for {Name}", item.eval_d().Name);
					throw;
				}
			}
		}
	}

	private IReadOnlyList<gh_eval_bnn<TService>> ResolveServices<TService>(gh_eval_abb context, string phaseName, IEnumerable<TService> services)
		where TService : class
	{
		var list = services != null ? services.ToList() : null;
		if (list != null && list.Count > 0)
		{
			return TransientEntityFactory.eval_vu<TService>(list, true);
		}
		return Array.Empty<gh_eval_bnn<TService>>();
	}
}
