using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio;

class gh_eval_b7
{
    private readonly ILogger<gh_eval_b7> logger;

    private static readonly Dictionary<Type, Func<gh_eval_b7, IServiceProvider, Type, Task>> initializers =
        new Dictionary<Type, Func<gh_eval_b7, IServiceProvider, Type, Task>>();

    private readonly Dictionary<Type, HashSet<Type>> requesters = new Dictionary<Type, HashSet<Type>>();
    private readonly object syncRoot = new object();
    public gh_eval_b7(ILogger<gh_eval_b7> logger)
    {
        this.logger = logger;
    }
    public Task eval_a(Type stateType, IServiceProvider serviceProvider, Type requester)
    {
        if (stateType == null) throw new ArgumentNullException("stateType");
        if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");

        Func<Type, Func<gh_eval_b7, IServiceProvider, Type, Task>> factory = gh_eval_b7.CreateInitializer;
        var func = DictionaryExtensions.GetOrAdd(initializers, stateType, factory);

        return func(this, serviceProvider, requester);
    }

    public async Task InitStoreAsync<T>(IServiceProvider serviceProvider, Type requester) where T : class, new()
    {
        var store = serviceProvider.GetRequiredService<gh_eval_bhz<T>>();
        var stateProvider = serviceProvider.GetService<gh_eval_bh0<T>>();
        var handlerProvider = serviceProvider.GetService<gh_eval_bhs<T>>();
        var middlewareProvider = serviceProvider.GetService<gh_eval_bgy<T>>();
        var listenerProvider = serviceProvider.GetService<gh_eval_bhq<T>>();
        var extension = serviceProvider.GetService<gh_eval_bhp<T>>();

        T state = stateProvider != null
            ? await stateProvider.eval_dq()
            : ((gh_eval_bht<T>)store).eval_ap() ?? Activator.CreateInstance<T>();

        store.ac(state, gh_eval_bh3.eval_a);

        if (extension != null)
        {
            store.eval_ad(extension);
        }

        if (handlerProvider != null)
        {
            store.eval_ae(handlerProvider.eval_dp() ?? Array.Empty<gh_eval_bhj<T>>());
        }

        if (middlewareProvider != null)
        {
            store.eval_af(middlewareProvider.eval_dn() ?? Array.Empty<gh_eval_bgz<T>>());
        }

        if (listenerProvider != null)
        {
            store.eval_ag(listenerProvider.eval_a().ToArray());
        }
    }

    private void RegisterRequester(Type stateType, Type requester)
    {
        lock (syncRoot)
        {
            if (requesters.TryGetValue(stateType, out var existing))
            {
                existing.Add(requester);

                throw new InvalidOperationException(
                    $"Duplicate startup store registrations: {stateType.FullName} requested by {string.Join(", ", existing.Select(type => type.FullName ?? type.Name))}");
            }
            else
            {
                requesters[stateType] = new HashSet<Type>() {requester};
            }
        }
    }

    private static Func<gh_eval_b7, IServiceProvider, Type, Task> CreateInitializer(Type stateType)
    {
        return (Func<gh_eval_b7, IServiceProvider, Type, Task>)typeof(gh_eval_b7)
            .GetMethod("InitStoreAsync")
            .MakeGenericMethod(stateType)
            .CreateDelegate(typeof(Func<gh_eval_b7, IServiceProvider, Type, Task>));
    }
}
