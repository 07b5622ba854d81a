/*
 * Initializes a store for a state type chosen at run time. InitializeStoreAsync takes the delegate
 * for that type from a static dictionary shared by all instances, building it first if needed, and
 * calls it with this instance. The delegate runs the generic InitStoreAsync. That method pulls the
 * store and optional collaborators from the service provider and sets the store's state. It then
 * attaches any registered extension, reducers, effects and middlewares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Priravio;

class StoreInitializer
{
    private readonly ILogger<StoreInitializer> logger;

    /// <summary>
    /// Keyed by state type, each value is an open-instance delegate: its first argument supplies
    /// the StoreInitializer that the cached InitStoreAsync runs on.
    /// </summary>
    private static readonly Dictionary<Type, Func<StoreInitializer, IServiceProvider, Type, Task>> initializers =
        new Dictionary<Type, Func<StoreInitializer, IServiceProvider, Type, Task>>();

    private readonly Dictionary<Type, HashSet<Type>> requesters = new Dictionary<Type, HashSet<Type>>();
    private readonly object syncRoot = new object();
    public StoreInitializer(ILogger<StoreInitializer> logger)
    {
        this.logger = logger;
    }
    public Task InitializeStoreAsync(Type stateType, IServiceProvider serviceProvider, Type requester)
    {
        if (stateType == null) throw new ArgumentNullException("stateType");
        if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");

        Func<Type, Func<StoreInitializer, IServiceProvider, Type, Task>> factory = StoreInitializer.CreateInitializer;
        // Only the first call for a state type pays the reflection cost in CreateInitializer;
        // later calls reuse the cached delegate.
        var func = DictionaryExtensions.GetOrAdd(initializers, stateType, factory);

        return func(this, serviceProvider, requester);
    }

    public async Task InitStoreAsync<T>(IServiceProvider serviceProvider, Type requester) where T : class, new()
    {
        var store = serviceProvider.GetRequiredService<IStore<T>>();
        var stateProvider = serviceProvider.GetService<IStateLoader<T>>();
        var handlerProvider = serviceProvider.GetService<IReducerHandlerProvider<T>>();
        var middlewareProvider = serviceProvider.GetService<IEffectHandlerProvider<T>>();
        var listenerProvider = serviceProvider.GetService<IStateListenerProvider<T>>();
        var extension = serviceProvider.GetService<IStoreExtension<T>>();

        // A registered IStateLoader wins. Otherwise the store's current state is kept, and only
        // when that is null is a new T built, which the new() constraint makes possible.
        T state = stateProvider != null
            ? await stateProvider.LoadStateAsync()
            : ((IStateReader<T>)store).GetState() ?? Activator.CreateInstance<T>();

        store.SetState(state, StoreDispatchMode.eval_a);

        if (extension != null)
        {
            store.AddExtension(extension);
        }

        if (handlerProvider != null)
        {
            // A null reducer or effect array from a provider becomes an empty array before it
            // reaches the store.
            store.AddReducers(handlerProvider.GetReducers() ?? Array.Empty<ReducerHandler<T>>());
        }

        if (middlewareProvider != null)
        {
            store.AddEffects(middlewareProvider.GetEffects() ?? Array.Empty<EffectHandler<T>>());
        }

        if (listenerProvider != null)
        {
            store.AddMiddlewares(listenerProvider.GetMiddlewares().ToArray());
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

    private static Func<StoreInitializer, IServiceProvider, Type, Task> CreateInitializer(Type stateType)
    {
        // MakeGenericMethod throws ArgumentException when stateType is not a reference type with a
        // public parameterless constructor, because InitStoreAsync constrains T that way.
        return (Func<StoreInitializer, IServiceProvider, Type, Task>)typeof(StoreInitializer)
            .GetMethod("InitStoreAsync")
            .MakeGenericMethod(stateType)
            .CreateDelegate(typeof(Func<StoreInitializer, IServiceProvider, Type, Task>));
    }
}
