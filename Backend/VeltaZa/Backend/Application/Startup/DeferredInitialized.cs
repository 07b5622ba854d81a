using System;

namespace VeltaZa.Backend.Application.Startup;

/// <summary>
///     A value that is set after the container is built; <see cref="Create" /> hands out the holder to register.
/// </summary>
internal class DeferredInitialized<T> where T : class
{
    private volatile T _instance;

    public T Instance
    {
        get => _instance;
        set => _instance = value;
    }

    public DeferredInitialized<T> Create() => this;
}
