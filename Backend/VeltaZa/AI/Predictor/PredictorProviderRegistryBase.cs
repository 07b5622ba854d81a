using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.Predictor;

/// <summary>
/// Makes the pooled predictors of a <see cref="PredictorPool{TProvider,TPredictor,TOptions}"/> from the installed providers:
/// the providers (<see cref="GetProviders"/>), their models' keys (<see cref="GetModelKeys"/>), a model's pooled predictor, shared or
/// dedicated (<see cref="CreatePooledPredictor"/>), and the version of the providers' options (<see cref="GetOptionsVersion"/>): when the options
/// change (e.g. the AI setting's GPU) the providers are rebuilt, the version goes up and the predictors made before are
/// no longer valid.
/// </summary>
internal abstract class PredictorProviderRegistryBase<TProvider, TPredictor, TOptions>
    where TProvider : IPredictorProvider<TProvider, TPredictor, TOptions>
    where TOptions : PredictorOptionsBase
{
    private readonly TProvider[] _providers;
    private readonly Lock _locker = new();
    private bool _initialized;
    private TOptions? _options;
    private int _version;

    protected PredictorProviderRegistryBase(IEnumerable<TProvider> providers)
    {
        _providers = providers.ToArray();
    }

    /// <summary>The options the providers run with now (null: the providers' defaults, the CPU).</summary>
    protected abstract TOptions? CreateOptions();

    public TProvider[] GetProviders()
    {
        return _providers;
    }

    public TagModel[] GetModelKeys()
    {
        return _providers
            .SelectMany(provider => provider.GetDefinitions().Select(def => TagModel.Create(provider.GetType().Assembly, def.ModelName)))
            .ToArray();
    }

    /// <summary>The version of the providers' options; it goes up when the options have changed since the last call.</summary>
    public int GetOptionsVersion()
    {
        var options = CreateOptions();
        lock (_locker)
        {
            Prepare(options);
            return _version;
        }
    }

    /// <summary>The pooled predictor of the model <paramref name="key"/>; none when no provider has that model.</summary>
    public IPooledPredictor<TPredictor>? CreatePooledPredictor(TagModel key, PredictorCreationMode mode)
    {
        var provider = FindProvider(key);
        if (provider == null)
        {
            return null;
        }

        var options = CreateOptions();
        int version;
        lock (_locker)
        {
            Prepare(options);
            version = _version;
        }

        ModelName modelName = key.Model;
        var predictor = mode == PredictorCreationMode.Dedicated
            ? provider.CreateDedicatedPredictor(modelName, options!)
            : provider.CreatePredictor(modelName, options!);
        return new VersionedPooledPredictor(this, provider.CreatePooledPredictor(modelName, predictor), version,
            mode == PredictorCreationMode.Dedicated);
    }

    private TProvider? FindProvider(TagModel key)
    {
        return _providers.FirstOrDefault(provider =>
            (key.Assembly == null || key.Assembly == provider.GetType().Assembly.GetName().Name)
            && provider.GetDefinitions().Any(def => def.ModelName.Name == key.Model));
    }

    private void Prepare(TOptions? options)
    {
        if (!_initialized)
        {
            foreach (var provider in _providers)
            {
                provider.Init(options!);
            }

            _options = options;
            _initialized = true;
            return;
        }

        if (EqualityComparer<TOptions?>.Default.Equals(options, _options))
        {
            return;
        }

        foreach (var provider in _providers)
        {
            provider.Rebuild(options!);
        }

        _options = options;
        _version++;
    }

    /// <summary>A pooled predictor made at one version of the options: alive while that version is current. A dedicated
    /// predictor is its own and is disposed with it; a shared one stays with its provider.</summary>
    private sealed class VersionedPooledPredictor(PredictorProviderRegistryBase<TProvider, TPredictor, TOptions> factory, IPooledPredictor<TPredictor> inner, int version,
        bool dedicated)
        : IPooledPredictor<TPredictor>, IVersionedPredictor, IDisposable
    {
        private bool _disposed;

        public TPredictor Predictor => inner.Predictor;

        public int Version => version;

        public bool IsAlive()
        {
            return !_disposed && Volatile.Read(ref factory._version) == version;
        }

        public void Reset()
        {
            inner.Reset();
        }

        public void Dispose()
        {
            _disposed = true;
            if (dedicated)
            {
                (inner as IDisposable)?.Dispose();
                (inner.Predictor as IDisposable)?.Dispose();
            }
        }
    }
}
