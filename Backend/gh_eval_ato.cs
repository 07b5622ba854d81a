using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NHibernate;
using VeltaZa.Indexing.Contracts;

/// <summary>
/// Holds one boolean flag, false until set, read and written through the two eval_b overloads; an
/// instance resolved from the indexing scope is handed to the context provider.
/// </summary>
internal class gh_eval_aty {
    private bool _value;

    public bool eval_b()
    {
        return _value;
    }

    public void eval_b(bool value)
    {
        _value = value;
    }
}

internal class gh_eval_atz(
    gh_eval_aao indexingQueueWorkScheduler,
    ILogger<gh_eval_atz> logger,
    gh_eval_bhz<gh_eval_a1a> dbFlowSchedulerService,
    gh_eval_bex deviceInfoProvider,
    gh_eval_a5t indexedDirectoryManager,
    gh_eval_gg domainEventBus) : gh_eval_ask(logger, dbFlowSchedulerService, deviceInfoProvider, indexedDirectoryManager, domainEventBus), gh_eval_ayk
{
    private readonly gh_eval_aao _indexingQueueWorkScheduler = indexingQueueWorkScheduler;

    private IDisposable _workDisposable;

    /// <summary>
    /// Hands the work to RunIndexingAsync and only adds logging around it; both catch blocks end
    /// with a bare throw, so the caller still gets the original exception with its stack trace.
    /// </summary>
    public async Task<gh_eval_ps> eval_me(gh_eval_axl request, gh_eval_atq workingCopy, gh_eval_bet servicesProvider)
    {
        // The log flow is fetched before the try block so both catch blocks can write to it.
        gh_eval_be0 logFlow = servicesProvider.eval_e();
        try
        {
            return await RunIndexingAsync(request, workingCopy, servicesProvider);
        }
        catch (Exception ex) when (gh_eval_bfj.eval_a(ex))
        {
            string value = request.Directory + " 索引被取消：" + ex.Message;
            vg.LogInformation(ex, value, Array.Empty<object>());
            logFlow.eval_d(value, null, null, false);
            throw;
        }
        catch (Exception ex)
        {
            // Other failures go to gh_eval_bfg.eval_a first and are then logged as errors to both
            // the logger and the log flow.
            gh_eval_bfg.eval_a(ex, true);
            string value = request.Directory + " 索引过程异常停止：" + ex.Message;
            vg.LogError(ex, value, Array.Empty<object>());
            logFlow.eval_e(value, null, null, false);
            throw;
        }
    }

    private async Task<gh_eval_ps> RunIndexingAsync(gh_eval_axl request, gh_eval_atq workingCopy, gh_eval_bet servicesProvider)
    {
        // One state object, keyed by the request Id, is attached to every log flow entry for this
        // run.
        gh_eval_a5p indexingState = new gh_eval_a5p(request.Id);
        gh_eval_be0 logFlow = servicesProvider.eval_e();
        logFlow.eval_v();
        logFlow.eval_d("Start", null, indexingState, false);
        // Every service below comes from this scope, so it lives until the using block ends, after
        // the context provider has been disposed.
        using (IServiceScope serviceScope = _indexingQueueWorkScheduler.eval_f9())
        {
            IServiceProvider serviceProvider = serviceScope.ServiceProvider;
            gh_eval_gg service = serviceProvider.GetRequiredService<gh_eval_gg>();
            // The bus's eval_f call is awaited before any indexer runs.
            await service.eval_f();
            logFlow.eval_d("Indexing Start...", null, indexingState, false);
            // Indexers run one after another in the order the container returns them, each awaited
            // before the next; with none registered the loop is skipped.
            gh_eval_auc[] indexers = serviceProvider.GetServices<gh_eval_auc>().ToArray();
            if (indexers != null && indexers.Length > 0)
            {
                foreach (gh_eval_auc indexer in indexers)
                {
                    await indexer.eval_ks(request, logFlow);
                }
            }

            // The same domain event bus instance is passed in two separate argument positions.
            using (gh_eval_atx contextProvider = new gh_eval_atx(
                serviceProvider.GetRequiredService<gh_eval_ase>(), 
                serviceProvider.GetRequiredService<gh_eval_a5t>(), 
                serviceProvider.GetRequiredService<gh_eval_au4>(), 
                service, 
                serviceProvider.GetRequiredService<gh_eval_awn>(), 
                serviceProvider.GetRequiredService<gh_eval_qc>(), 
                serviceProvider.GetRequiredService<gh_eval_at8>(), 
                service, 
                serviceProvider.GetRequiredService<gh_eval_bg>(), 
                serviceProvider.GetRequiredService<IStatelessSession>(), 
                serviceProvider.GetRequiredService<gh_eval_ayd>(), 
                serviceProvider.GetRequiredService<gh_eval_aty>(), 
                request, 
                workingCopy, 
                servicesProvider, 
                vg, 
                _indexingQueueWorkScheduler, 
                serviceProvider.GetRequiredService<IDeviceInfoProvider>(), 
                serviceProvider.GetRequiredService<gh_eval_asz>()))
            {
                // A non-null result carries restart details; the null-conditional Message reads
                // allow restart info that has no exception.
                gh_eval_pr restartInfo = await contextProvider.eval_a();
                if (restartInfo != null)
                {
                    vg.LogWarning(restartInfo.eval_f(), "Indexing Restart, {SourceDirectory} {Message} {ExceptionMessage}", new object[]
                    {
                        request.Directory,
                        restartInfo.eval_e(),
                        restartInfo.eval_f()?.Message
                    });
                    logFlow.eval_d("Indexing Restart " + restartInfo.eval_f()?.Message, null, indexingState, false);
                }
                // The method returns null whether or not a restart was reported.
                return null;
            }
        }
    }

    /// <summary>
    /// The base class disposes first, then this handle is released and set to null, so a second
    /// call does not dispose it again.
    /// </summary>
    protected override void eval_mf(bool disposing)
    {
        base.eval_mf(disposing);
        _workDisposable?.Dispose();
        _workDisposable = null;
    }
}

/// <summary>
/// Wraps the working copy given to its constructor and returns it unchanged from eval_mg.
/// </summary>
internal class gh_eval_at2(gh_eval_atq workingCopy) : gh_eval_at1<gh_eval_atq>
{
    public gh_eval_atq eval_mg()
    {
        return _workingCopy;
    }

    private readonly gh_eval_atq _workingCopy = workingCopy;
}
