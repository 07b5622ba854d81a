/*
 * Builds Castle Windsor component registrations for state stores, state handlers, middleware,
 * repositories and singletons. Each helper starts from a service type and forwards further
 * interfaces so that one component resolves through all of them. It then sets a lifestyle: the
 * store helpers and both Singleton helpers use singleton, while the handler, middleware and
 * repository helpers use WindsorLifestyles.Default. These helpers only build registrations, so a
 * caller must register them with a container.
 */
using Castle.MicroKernel.Registration;

namespace DrasaTec.Backend.Application.Host;

internal static class StoreComponentRegistrations
{
    /// <summary>
    /// No ImplementedBy is given, so Windsor builds MemoryStore&lt;TState&gt; itself. Because it is
    /// a singleton, every forwarded interface resolves to the same instance holding the state.
    /// </summary>
    public static ComponentRegistration<MemoryStore<TState>> MemoryStore<TState>() where TState : class, new()
    {
        return new ComponentRegistration<MemoryStore<TState>>()
            .Forward<IStore<TState>>()
            .Forward<IMemoryStore<TState>>()
            .Forward<IStateAccessor<TState>>()
            .Forward<IStore>()
            .Forward<IStateAccessor<TState>>()
            .LifestyleSingleton();
    }

    /// <summary>
    /// Same forwarding as the one-type overload, but lets a custom class TStore act as the memory
    /// store for TState.
    /// </summary>
    public static ComponentRegistration<TStore> MemoryStore<TState, TStore>()
        where TState : class, new()
        where TStore : class, IMemoryStore<TState>, IStateAccessor<TState>
    {
        return new ComponentRegistration<TStore>()
            .Forward<IStore<TState>>()
            .Forward<IMemoryStore<TState>>()
            .Forward<IStore>()
            .Forward<IStateAccessor<TState>>()
            .LifestyleSingleton();
    }

    public static ComponentRegistration<PersistentStore<TState>> PersistentStore<TState>() where TState : class, new()
    {
        return new ComponentRegistration<PersistentStore<TState>>()
            .Forward<IStore<TState>>()
            .Forward<IPersistentStore<TState>>()
            .Forward<IStore>()
            .Forward<IStateAccessor<TState>>()
            .LifestyleSingleton();
    }

    /// <summary>
    /// Lets a custom class TStore serve as the persistent store for TState under the same four
    /// service types as the one-type overload.
    /// </summary>
    public static ComponentRegistration<TStore> PersistentStore<TState, TStore>()
        where TState : class, new()
        where TStore : class, IStore<TState>, IStateAccessor<TState>
    {
        return new ComponentRegistration<TStore>()
            .Forward<IStore<TState>>()
            .Forward<IPersistentStore<TState>>()
            .Forward<IStore>()
            .Forward<IStateAccessor<TState>>()
            .LifestyleSingleton();
    }

    public static ComponentRegistration<THandler> Handler<TState, THandler>()
        where TState : class, new()
        where THandler : class, IStateHandler<TState>
    {
        return WindsorLifestyles.Default<THandler>(new ComponentRegistration<THandler>().Forward<IStateHandler<TState>>());
    }

    /// <summary>
    /// Differs from Handler only in forwarding to IStartupStateHandler instead of IStateHandler.
    /// </summary>
    public static ComponentRegistration<THandler> StartupHandler<TState, THandler>()
        where TState : class, new()
        where THandler : class, IStateHandler<TState>
    {
        return WindsorLifestyles.Default<THandler>(new ComponentRegistration<THandler>().Forward<IStartupStateHandler<TState>>());
    }

    /// <summary>
    /// Registers TImplementation under both TService and its own type as one singleton, so both
    /// resolve to the same instance.
    /// </summary>
    public static ComponentRegistration<TService> Singleton<TService, TImplementation>()
        where TService : class
        where TImplementation : TService
    {
        return new ComponentRegistration<TService>()
            .Forward<TImplementation>()
            .ImplementedBy<TImplementation>()
            .LifestyleSingleton();
    }

    /// <summary>
    /// The component is keyed by IMiddleware&lt;TState&gt;, so several middleware types for one
    /// TState each register under that same service. Each can also be resolved directly by its own
    /// type.
    /// </summary>
    public static ComponentRegistration<IMiddleware<TState>> Middleware<TState, TMiddleware>()
        where TState : class
        where TMiddleware : IMiddleware<TState>
    {
        return WindsorLifestyles.Default<IMiddleware<TState>>(new ComponentRegistration<IMiddleware<TState>>()
            .Forward<TMiddleware>()
            .ImplementedBy<TMiddleware>());
    }

    /// <summary>
    /// Uses the generic NhRepository as the implementation, which can also be resolved as
    /// NhRepository&lt;TEntity&gt;.
    /// </summary>
    public static ComponentRegistration<IRepository<TEntity>> Repository<TEntity>() where TEntity : class
    {
        return WindsorLifestyles.Default<IRepository<TEntity>>(new ComponentRegistration<IRepository<TEntity>>()
            .ImplementedBy<NhRepository<TEntity>>()
            .Forward<NhRepository<TEntity>>());
    }

    /// <summary>
    /// A custom repository TRepository is registered under IRepository&lt;TEntity&gt;, its own type
    /// and NhRepository&lt;TEntity&gt;, so all three resolve to this component.
    /// </summary>
    public static ComponentRegistration<IRepository<TEntity>> Repository<TEntity, TRepository>()
        where TEntity : class
        where TRepository : IRepository<TEntity>
    {
        return WindsorLifestyles.Default<IRepository<TEntity>>(new ComponentRegistration<IRepository<TEntity>>()
            .ImplementedBy<TRepository>()
            .Forward<TRepository>()
            .Forward<NhRepository<TEntity>>());
    }

    /// <summary>
    /// No ImplementedBy is given, so Windsor creates TService itself, which means it must be a
    /// concrete class.
    /// </summary>
    public static ComponentRegistration<TService> Singleton<TService>() where TService : class
    {
        return new ComponentRegistration<TService>()
            .Forward<TService>()
            .LifestyleSingleton();
    }
}
