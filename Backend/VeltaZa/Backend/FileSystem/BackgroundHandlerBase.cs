/*
 * Gives background handlers default behaviour that does nothing: the start and artifact-resolved
 * callbacks finish at once and ProcessAsync yields no result, so a subclass overrides only the
 * steps it needs. It keeps the source descriptor and an optional progress reporter from
 * construction and exposes both to subclasses. The Report helpers pass messages to the reporter
 * when one was supplied and drop them silently otherwise.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using VeltaZa.FileSystem.Contracts;

namespace VeltaZa.Backend.FileSystem;

internal abstract class BackgroundHandlerBase<TContext, TState> : IBackgroundHandler<TContext, TState>
    where TContext : class, IBackgroundHandlerContext
{
    private readonly FileSystemSourceDescriptor _descriptor;
    private readonly IHandlerProgressReporter? _reporter;

    public abstract int Priority { get; }

    protected BackgroundHandlerBase(FileSystemSourceDescriptor descriptor, IHandlerProgressReporter? reporter = null)
    {
        _descriptor = descriptor;
        _reporter = reporter;
    }

    protected FileSystemSourceDescriptor Descriptor => _descriptor;

    protected IHandlerProgressReporter? Reporter => _reporter;

    /// <summary>
    /// Defaults to the runtime type name, so each subclass reports under its own class name without
    /// overriding.
    /// </summary>
    public virtual string Name => GetType().Name;

    public virtual Task OnStartedAsync(BackgroundHandlerTask<TContext, TState> workItem)
    {
        return Task.CompletedTask;
    }

    public virtual Task OnArtifactResolvedAsync(BackgroundHandlerBinding<TContext, TState> binding,
        BackgroundHandlerTask<TContext, TState> workItem, FileResolvePipelineContext pipelineContext,
        FileResolveArtifact artifact, FileResolveTiming timing)
    {
        return Task.CompletedTask;
    }

    public virtual Task<BackgroundHandlerResult<TContext, TState>?> ProcessAsync(
        BackgroundHandlerRequest<TContext, TState> request)
    {
        // Callers receive a null result unless a subclass overrides this.
        return Task.FromResult<BackgroundHandlerResult<TContext, TState>?>(null);
    }

    /// <summary>
    /// Calls to this method are removed at compile time unless the DEBUG symbol is defined.
    /// </summary>
    [Conditional("DEBUG")]
    protected void DebugCheck(BackgroundHandlerTask<TContext, TState> workItem)
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void Report(ReportLevel level, string message)
    {
        Reporter?.Report(level, message);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void Report(int threadIndex, BackgroundHandlerBinding<TContext, TState> binding, ReportLevel level,
        string message)
    {
        // The thread index is zero-based, so index 0 is shown as thread 1. The bound handler must
        // implement INamedHandler, or the cast throws InvalidCastException.
        Reporter?.Report(level, $"线程{threadIndex + 1}: {((INamedHandler)binding.Handler).Name} {message}");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    protected void Report(int threadIndex, BackgroundHandlerBinding<TContext, TState> binding, string message)
    {
        Report(threadIndex, binding, ReportLevel.Information, message);
    }
}
