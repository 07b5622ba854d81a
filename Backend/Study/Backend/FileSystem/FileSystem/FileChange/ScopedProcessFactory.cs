/*
 * Adds to the base process factory a delegate that builds a process from a ProcessScope. It keeps
 * the full options while passing only their descriptor, with the registry, pool and optional
 * context setup, to the base.
 */
using System;

namespace Study.Backend.FileSystem.FileSystem.FileChange;

internal class ScopedProcessFactory<TInput, TProcess> : ProcessFactoryBase<TInput, TProcess>
    where TProcess : IProcess
{
    private readonly Func<ProcessScope, TProcess> factory;
    public readonly ProcessOptions Options;

    public ScopedProcessFactory(
        ProcessRegistry registry,
        IProcessPool<TProcess> pool,
        ProcessOptions options,
        Func<ProcessScope, TProcess> factory,
        Action<ProcessContext<TInput>>? configure = null)
        : base(registry, pool, options.Descriptor, configure)
    {
        this.factory = factory;
        this.Options = options;
    }

    public Func<ProcessScope, TProcess> Factory => this.factory;

    public ProcessFactoryBase<TInput, TProcess> Base => this;
}
