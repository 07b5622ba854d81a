/*
 * Holds one published generation of predictors for a device category and replaces it when the GPU
 * setting changes. Init maps model ids to sources, publishes the first PredictorHold and
 * subscribes to setting changes. OnSettingChanged rebuilds every source with new options,
 * publishes a new hold, raises OptionsChanged with the old and new holds, then closes the old one,
 * which disposes its cached predictors once its lease count drains to zero. Lookups read the
 * current hold and lazily create predictors into its concurrent cache. Init must run first, or
 * ModelNames, IsEnabled and lookups throw ManagerNotInitializedException.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Priravio.Diagnostics;
using VeltaZa.AI;
using VeltaZa.AI.Predictor.API;
using VeltaZa.Backend.AI;

namespace VeltaZa.Backend.AI.Predictor;

/// <summary>
/// Manages the lifecycle of predictor instances for a single device category.
/// <para>
/// Shared predictors are centrally owned by this manager, cached by model name within a
/// generation, and reused by many pooled predictor leases. <see cref="PredictorHold"/> is the
/// owned generation. Publishing a new generation after a GPU setting change leaves leases
/// already borrowed from the previous generation valid until they release them; the previous
/// generation is disposed once it has been closed and drained.
/// </para>
/// </summary>
internal abstract class DevicePredictorManager<TPredictorSource, TPredictor, TPredictorOptions> : IDisposable, IDevicePredictorManager, IInitializable
    where TPredictorSource : IPredictorProvider<TPredictorSource, TPredictor, TPredictorOptions>
    where TPredictorOptions : PredictorOptionsBase
{
    /// <summary>
    /// Configured providers in order; BuildSourceMap keeps the first source when two of them define
    /// the same model id.
    /// </summary>
    private readonly TPredictorSource[] _sources;

    /// <summary>
    /// Immutable owner snapshot for the current predictor generation.
    /// </summary>
    private PredictorHold? _current;

    private readonly GpuCollection? _gpuProvider;
    /// <summary>
    /// Set by Init only when a GPU collection exists; cleared and disposed by Dispose.
    /// </summary>
    private IDisposable? _subscription;

    /// <summary>Snapshot of configured model names, if initialized.</summary>
    private ModelId[]? _modelNames;

    /// <summary>Monotonic generation id.</summary>
    private int _generation;

    /// <summary>
    /// Raised synchronously after the new generation is published and before the old one is closed.
    /// </summary>
    public event EventHandler<OptionsChangedEventArgs>? OptionsChanged;

    public DevicePredictorManager(TPredictorSource[] sources, GpuCollection? gpuProvider)
    {
        _sources = sources;
        _gpuProvider = gpuProvider;
    }

    /// <summary>
    /// Creates the options for a device candidate.
    /// </summary>
    protected abstract TPredictorOptions OptionsFactory(GpuInfo? gpuInfo);

    public TPredictorSource[] Sources => _sources;

    public ModelId[] ModelNames => _modelNames ?? throw CreateManagerNotInitializedException();

    /// <summary>
    /// Reads ModelNames, so this also throws before Init.
    /// </summary>
    public bool IsEnabled => ModelNames.Length != 0;

    /// <summary>
    /// Volatile read so threads other than the one that published a generation see its latest id.
    /// </summary>
    public int Generation => Volatile.Read(in _generation);

    /// <summary>
    /// Null when no model is configured, which makes GetDefaultPredictor return default.
    /// </summary>
    protected virtual ModelId? DefaultModelName => ModelNames.FirstOrDefault();

    /// <summary>
    /// Initializes the current predictor generation for this manager's device category.
    /// Per-model shared predictors are created once and reused.
    /// </summary>
    public void Init(IInitContext context)
    {
        var sources = Sources;
        var gpuProvider = _gpuProvider;
        var sourceMap = BuildSourceMap(sources);
        _modelNames = sourceMap.Keys.ToArray();

        // Without a GPU collection the factory gets null; if it returns null options, CreateHold
        // marks the generation Unavailable.
        var options = OptionsFactory(gpuProvider?.GetDefaultGpu());
        // The counter starts at zero, so the first published generation is 1.
        var hold = CreateHold(sourceMap, options, Interlocked.Increment(ref _generation));
        Volatile.Write(ref _current, hold);

        for (var index = 0; index < sources.Length; index++)
            sources[index].Init(options);

        // The callback captures the provider, so later setting changes look up GPUs in the same
        // collection.
        if (gpuProvider != null)
            _subscription = gpuProvider.SubscribeSettingChanged(change => OnSettingChanged(gpuProvider, change));
    }

    private void OnSettingChanged(GpuCollection gpuProvider, SettingChange<AISetting> change)
    {
        var oldGpu = change.OldValue?.Gpu;
        var newGpu = change.NewValue?.Gpu;
        var current = GetCurrentHold();

        // Setting changes that leave the GPU part equal need no new generation.
        if (EqualityComparer<GpuSetting>.Default.Equals(oldGpu, newGpu))
            return;

        // A disabled GPU while the current generation already has no device is also a no-op.
        if (newGpu != null && !newGpu.Enabled && current.Kind == ExecutionDeviceType.Unavailable)
            return;

        // Example: the current generation runs on device 1 and the new setting enables device 1,
        // so nothing is rebuilt.
        if (newGpu != null && newGpu.Enabled && current.GpuInfo?.DeviceId == newGpu.DeviceId)
            return;

        // A missing or disabled GPU setting yields null, so the factory builds options without a
        // GPU.
        var gpu = newGpu != null && newGpu.Enabled ? gpuProvider.FindGpu(newGpu) : null;
        var options = OptionsFactory(gpu);
        // Keys stay the same while each source is rebuilt with the new options; the new hold
        // starts with an empty predictor cache, so predictors are recreated on first lookup.
        var next = CreateHold(
            current.Sources.ToDictionary(pair => pair.Key, pair => pair.Value.Rebuild(options)),
            options,
            Interlocked.Increment(ref _generation));
        Volatile.Write(ref _current, next);

        // Handlers run before Close, so the old generation is still open while they react.
        OptionsChanged?.Invoke(this, new OptionsChangedEventArgs(current, next));

        // Disposes the old generation now if it has no leases, otherwise when its last lease is
        // released.
        current.Close();
    }

    private static PredictorHold CreateHold(Dictionary<ModelId, TPredictorSource> sources, TPredictorOptions? options, int generation)
    {
        var kind = options == null ? ExecutionDeviceType.Unavailable : ExecutionDeviceType.Available;
        return new PredictorHold(kind, options, sources, generation);
    }

    private static Dictionary<ModelId, TPredictorSource> BuildSourceMap(TPredictorSource[] sources)
    {
        var map = new Dictionary<ModelId, TPredictorSource>();
        foreach (var source in sources)
        {
            foreach (var definition in source.GetDefinitions())
            {
                // Ids combine the source's assembly with the definition name, so equal names from
                // different assemblies stay distinct.
                var modelName = ModelId.Create(source.GetType().Assembly, definition.ModelName);
                map.TryAdd(modelName, source);
            }
        }

        return map;
    }

    private ManagerNotInitializedException CreateManagerNotInitializedException() =>
        new ManagerNotInitializedException(GetType(), "PredictorManager is not initialized");

    [return: MaybeNull]
    public TPredictor? GetDefaultPredictor()
    {
        var modelName = DefaultModelName;
        if (modelName == null) return default;

        var predictor = TryGetPredictor(modelName);
        // Asserts rather than throws; if the assertion does not stop execution the result may be
        // null.
        Assertion.Assert(predictor != null, $"Could not find a default predictor: {modelName}");
        return predictor;
    }

    public TPredictor? TryGetPredictor(string modelName) => TryGetPredictor(ModelId.Create(modelName));

    public TPredictor? TryGetPredictor(ModelId modelName)
    {
        // Read the hold once so lookup and creation both use the same generation.
        var hold = GetCurrentHold();
        return GetOrCreatePredictor(modelName, hold);
    }

    private static TPredictor? GetOrCreatePredictor(ModelId modelName, PredictorHold hold)
    {
        if (hold.Predictors.TryGetValue(modelName, out var predictor))
            return predictor;

        // An unknown model id returns default instead of throwing.
        if (!hold.Sources.TryGetValue(modelName, out var source))
            return default;

        // The created predictor is cached in this hold and disposed when the hold is disposed.
        return hold.Predictors.GetOrAdd(modelName, _ => source.CreatePredictor(modelName.ModelName, hold.Options));
    }

    /// <summary>
    /// Gets the current immutable predictor generation for this manager's device category or throws.
    /// </summary>
    private PredictorHold GetCurrentHold() => Volatile.Read(in _current) ?? throw CreateManagerNotInitializedException();

    /// <summary>
    /// Returns the rebuilt source of the current generation, not the instance from Sources.
    /// </summary>
    public TPredictorSource? TryGetSource(ModelId modelName) => GetCurrentHold().Sources.GetValueOrDefault(modelName);

    public IDisposable BeginOperation(Action<OptionsChangedEventArgs> action)
    {
        // The returned scope removes exactly this handler; ScopeUnsubscriber makes repeated
        // disposal unsubscribe only once.
        EventHandler<OptionsChangedEventArgs> handler = (_, args) => action(args);
        OptionsChanged += handler;

        return new ScopeUnsubscriber(() => OptionsChanged -= handler);
    }

    public IEnumerable<PredictorDescriptor> GetDefinitions()
    {
        // Uses the configured sources, not the rebuilt ones, so definitions do not change across
        // generations.
        foreach (var source in _sources)
        {
            var sourceName = source.GetType().Assembly.GetName().Name!;
            foreach (var attribute in source.GetDefinitions())
            {
                yield return new PredictorDescriptor(
                    sourceName,
                    null,
                    attribute.ModelName,
                    attribute.DisplayName,
                    attribute.Description,
                    attribute.HelpLink
                );
            }
        }
    }

    /// <summary>
    /// Releases the settings subscription and disposes the current generation.
    /// </summary>
    public void Dispose()
    {
        _subscription?.Dispose();
        _subscription = null;

        // Only the current generation is disposed here; retired ones dispose themselves when
        // drained.
        Volatile.Read(in _current)?.Dispose();
    }

    /// <summary>
    /// Owner-side generation object: long-lived shared predictors plus a lease count.
    /// Close() marks the generation as retired; it is disposed once all leases are released.
    /// </summary>
    public sealed class PredictorHold : IDisposable
    {
        public readonly Dictionary<ModelId, TPredictorSource> Sources;
        /// <summary>
        /// Lazily filled by GetOrCreatePredictor; cleared on Dispose.
        /// </summary>
        public readonly ConcurrentDictionary<ModelId, TPredictor> Predictors = new();
        /// <summary>
        /// Number of live leases; set to int.MinValue once drained, so later increments stay
        /// negative, e.g. MinValue+1, and AcquireLease throws.
        /// </summary>
        private int _activeCount;
        private int _closed;
        private int _disposed;
        private readonly int _generation;

        [SetsRequiredMembers]
        public PredictorHold(ExecutionDeviceType kind, TPredictorOptions? options, Dictionary<ModelId, TPredictorSource> sources, int generation)
        {
            Kind = kind;
            GpuInfo = options?.Gpu;
            Options = options;
            Sources = sources;
            _generation = generation;
        }

        /// <summary>
        /// Gets the device kind of this generation.
        /// </summary>
        public ExecutionDeviceType Kind { get; init; }

        /// <summary>Gets the GPU of this generation, or <c>null</c> when none is used.</summary>
        public GpuInfo? GpuInfo { get; internal set; }

        /// <summary>Gets the options snapshot of this generation.</summary>
        public TPredictorOptions? Options { get; internal set; }

        public int Generation => _generation;

        /// <summary>
        /// Example: a GPU with DeviceId 0 gives "GPU0"; no GPU gives "CPU".
        /// </summary>
        public string GetDeviceLabel()
        {
            var gpu = GpuInfo;
            if (gpu == null)
                return "CPU";

            return $"GPU{gpu.DeviceId}";
        }

        /// <summary>
        /// Creates a lease of this generation. The owner remains responsible for closing/disposing
        /// the shared inventory; the lease only decrements its own usage count.
        /// </summary>
        internal Lease AcquireLease()
        {
            if (Volatile.Read(in _disposed) != 0)
                throw new ObjectDisposedException(nameof(PredictorHold));

            // A negative result means the hold has already drained.
            if (Interlocked.Increment(ref _activeCount) < 0)
                throw new ObjectDisposedException(nameof(PredictorHold));
            // Dispose can run between the first check and the increment, so the flag is checked
            // again and the count undone.
            if (Volatile.Read(in _disposed) != 0)
            {
                ReleaseLease();
                throw new ObjectDisposedException(nameof(PredictorHold));
            }

            return new Lease(this);
        }

        internal void Close()
        {
            Volatile.Write(ref _closed, 1);
            // Closing with no active leases disposes immediately.
            TryDrainOwner();
        }

        private void ReleaseLease()
        {
            var activeCount = Interlocked.Decrement(ref _activeCount);
            // A negative count means a lease was released more often than acquired.
            Assertion.Assert(activeCount >= 0);
            TryDrainOwner();
        }

        private void TryDrainOwner()
        {
            if (Volatile.Read(in _closed) == 0) return;
            // Swapping 0 for int.MinValue both confirms there are no leases and blocks new ones in
            // one atomic step, so only one caller reaches Dispose.
            if (Interlocked.CompareExchange(ref _activeCount, int.MinValue, 0) != 0) return;
            Dispose();
        }

        /// <summary>Owner-side dispose. Disposes all shared predictors of this generation.</summary>
        public void Dispose()
        {
            // Runs once; the manager's Dispose may call it directly without Close.
            if (Interlocked.Exchange(ref _disposed, 1) != 0) return;
            // Only predictors that implement IDisposable are disposed.
            foreach (var disposable in Predictors.Values.OfType<IDisposable>())
                disposable.Dispose();

            Predictors.Clear();
        }

        internal sealed class Lease : IDisposable
        {
            private PredictorHold? _hold;

            public Lease(PredictorHold hold) => _hold = hold;

            /// <summary>
            /// Exchange makes releasing the lease idempotent across repeated or concurrent Dispose
            /// calls.
            /// </summary>
            public void Dispose() => Interlocked.Exchange(ref _hold, null)?.ReleaseLease();
        }
    }

    /// <summary>
    /// EventArgs for predictor option changes, carrying the previous and the newly published generation.
    /// </summary>
    public sealed class OptionsChangedEventArgs
    {
        private readonly PredictorHold _oldSnapshot;
        private readonly PredictorHold _newSnapshot;

        public OptionsChangedEventArgs(PredictorHold oldSnapshot, PredictorHold newSnapshot)
        {
            _oldSnapshot = oldSnapshot;
            _newSnapshot = newSnapshot;
        }

        public PredictorHold OldSnapshot => _oldSnapshot;
        public PredictorHold NewSnapshot => _newSnapshot;
    }

    /// <summary>
    /// Wraps a pooled predictor so that while a worker uses it, it holds a lease on its generation
    /// and keeps that generation from being disposed.
    /// </summary>
    private sealed class GenerationBoundPooledPredictor : IPooledPredictor<TPredictor>, IGenerationBoundPredictor, IDisposable
    {
        private readonly PredictorHold _hold;
        private readonly IPooledPredictor<TPredictor> _inner;
        private readonly TPredictor? _shared;
        private PredictorHold.Lease? _lease;
        /// <summary>
        /// 1 while a worker has leased this wrapper; _disposed and _released are one-way flags.
        /// </summary>
        private int _active;
        private int _disposed;
        private int _released;

        public GenerationBoundPooledPredictor(PredictorHold hold, IPooledPredictor<TPredictor> inner, TPredictor? shared = default)
        {
            _hold = hold;
            _inner = inner;
            _shared = shared;
        }

        public int Generation => _hold.Generation;

        public TPredictor Predictor
        {
            get
            {
                // Access is allowed only between a successful Lease and Reset.
                if (Volatile.Read(in _active) == 0) throw new ObjectDisposedException(nameof(GenerationBoundPooledPredictor));
                return _inner.Predictor;
            }
        }

        public bool Lease()
        {
            if (Volatile.Read(in _disposed) != 0)
                return false;

            if (Volatile.Read(in _released) != 0)
                return false;

            // Two lanes leasing the same wrapper is a usage error, reported by exception rather
            // than by returning false.
            if (Interlocked.CompareExchange(ref _active, 1, 0) != 0)
                throw new InvalidOperationException("Pooled predictor is already active. Each pooled predictor must be used by one worker lane at a time.");

            try
            {
                _lease = _hold.AcquireLease();
            }
            catch
            {
                // If the hold is already disposed, undo activation so a later Lease is not
                // rejected as already active.
                Volatile.Write(ref _active, 0);
                throw;
            }

            // Dispose may have run while the hold lease was acquired; back out so the lease and
            // inner predictor are released.
            if (Volatile.Read(in _disposed) != 0 || Volatile.Read(in _released) != 0)
            {
                Deactivate();
                return false;
            }

            return true;
        }

        public void Reset()
        {
            if (Volatile.Read(in _active) == 0)
                return;

            try
            {
                // Deactivate in finally releases the generation lease even if the inner reset
                // throws.
                _inner.Reset();
            }
            finally
            {
                Deactivate();
            }
        }

        public void Dispose()
        {
            // While active, the actual release is deferred until Deactivate.
            Volatile.Write(ref _disposed, 1);
            Release();
        }

        private void Deactivate()
        {
            // The exchange lets only one caller release the lease.
            if (Interlocked.Exchange(ref _active, 0) == 0)
                return;

            // Releasing the lease may dispose a closed generation whose count reaches zero.
            Interlocked.Exchange(ref _lease, null)?.Dispose();
            Release();
        }

        private void Release()
        {
            if (Volatile.Read(in _disposed) == 0)
                return;

            if (Volatile.Read(in _active) != 0)
                return;

            // Inner disposal happens once, only after both disposal and deactivation.
            if (Interlocked.Exchange(ref _released, 1) != 0)
                return;

            (_inner as IDisposable)?.Dispose();
            // the shared predictor is the hold's: the hold disposes it (PredictorHold.Dispose)
        }
    }

    private sealed class ScopeUnsubscriber : IDisposable
    {
        private Action? _action;

        public ScopeUnsubscriber(Action action)
        {
            _action = action;
        }

        /// <summary>
        /// Exchange to null makes the unsubscribe action run at most once.
        /// </summary>
        public void Dispose() => Interlocked.Exchange(ref _action, null)?.Invoke();
    }
}
