using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Priravio.Redux;

/// <summary>
/// Registrations of the state stores: a store of a state, the provider of its initial state, and its state handler.
/// </summary>
internal static class StateStoreRegistrations
{
    /// <summary>
    /// The store of <typeparamref name="TState"/> (one for the program) with the reducer groups of the state's assembly.
    /// </summary>
    public static IRegistration Store<TState>() where TState : class, new()
    {
        return new Registrations(
            Component.For<IStore<TState>, IAsyncStore<TState>>().ImplementedBy<AsyncStore<TState>>().LifestyleSingleton(),
            Classes.FromAssemblyContaining<TState>().BasedOn<IReducerHandlerProvider<TState>>().WithServiceBase().LifestyleTransient());
    }

    /// <summary>
    /// The provider that loads (and saves) the state of the store, in the scope of its caller.
    /// </summary>
    public static ComponentRegistration<IStateLoader<TState>> StateLoader<TState, TProvider>() where TProvider : class, IStateLoader<TState>
    {
        return Component.For<IStateLoader<TState>, TProvider>().ImplementedBy<TProvider>().LifestyleMsScoped();
    }

    /// <summary>
    /// A component the startup hands on as it is.
    /// </summary>
    public static ComponentRegistration<T> Transient<T>() where T : class
    {
        return Component.For<T>().LifestyleTransient();
    }

    /// <summary>
    /// The state handler of the store of <typeparamref name="TState"/>.
    /// </summary>
    public static ComponentRegistration<THandler> StateHandler<TState, THandler>() where TState : class, new() where THandler : AsyncStoreAccessor<TState>
    {
        return Component.For<THandler>();
    }

    private sealed class Registrations(params IRegistration[] registrations) : IRegistration
    {
        public void Register(IKernelInternal kernel)
        {
            foreach (var registration in registrations)
            {
                registration.Register(kernel);
            }
        }
    }
}
