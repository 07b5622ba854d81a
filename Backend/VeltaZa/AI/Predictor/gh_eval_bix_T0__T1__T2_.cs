/*
 * Keeps one cached pooled predictor per model key and builds it through the provider registry when
 * it is missing or stale. GetPredictor first tries a lock-free lookup, then under syncRoot
 * re-checks, evicts and disposes a stale entry, creates a replacement and stores it. Clear swaps
 * in empty storage under the same lock, so lookups see either the old or the new dictionary.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using VeltaZa.AI.Predictor.API;

namespace VeltaZa.AI.Predictor;

abstract class PredictorPool<TProvider, TPredictor, TOptions> : gh_eval_aam where TProvider : IPredictorProvider<TProvider, TPredictor, TOptions> where TOptions : PredictorOptionsBase {
	private ConcurrentDictionary<TagModel, IPooledPredictor<TPredictor>> pooledPredictors;
	private readonly PredictorProviderRegistryBase<TProvider, TPredictor, TOptions> factory;
	private readonly PredictorCreationMode creationMode;
	private readonly object syncRoot = new();
	public PredictorPool(PredictorProviderRegistryBase<TProvider, TPredictor, TOptions> factory, PredictorCreationMode creationMode = PredictorCreationMode.Shared) {
		this.factory = factory;
		this.creationMode = creationMode;
		pooledPredictors = CreateStorage();
	}
	public TagModel[] ModelKeys {
		get {
			return factory.GetModelKeys();
		}
	}
	/// <summary>
	/// The dictionary is swapped under the lock, but the old entries are disposed after the lock is
	/// released.
	/// </summary>
	public void Clear() {
		ConcurrentDictionary<TagModel, IPooledPredictor<TPredictor>> oldPredictors;
		lock (syncRoot) {
			oldPredictors = pooledPredictors;
			pooledPredictors = CreateStorage();
		}
		foreach (IPooledPredictor<TPredictor> predictor in oldPredictors.Values) {
			(predictor as IDisposable)?.Dispose();
		}
	}
	public IPooledPredictor<TPredictor>? GetPredictor(string modelName) {
		return GetPredictor(TagModel.Create(modelName));
	}
	public IPooledPredictor<TPredictor>? GetPredictor(TagModel key) {
		// Volatile.Read picks up a dictionary swapped by Clear without taking the lock.
		if (Volatile.Read(ref pooledPredictors).TryGetValue(key, out var cached) && IsValid(cached)) {
			return cached;
		}
		// Re-checking under the lock means only one caller creates a predictor for the same key.
		lock (syncRoot) {
			ConcurrentDictionary<TagModel, IPooledPredictor<TPredictor>> predictors = pooledPredictors;
			if (predictors.TryGetValue(key, out var existing)) {
				if (IsValid(existing)) {
					return existing;
				}
				predictors.TryRemove(key, out _);
				(existing as IDisposable)?.Dispose();
			}
			IPooledPredictor<TPredictor>? pooledPredictor = factory.CreatePooledPredictor(key, creationMode);
			if (pooledPredictor == null) {
				return null;
			}
			// A new versioned predictor that is already not alive is disposed, and nothing is
			// cached.
			if (pooledPredictor is IVersionedPredictor versioned && !versioned.IsAlive()) {
				(pooledPredictor as IDisposable)?.Dispose();
				return null;
			}
			predictors[key] = pooledPredictor;
			return pooledPredictor;
		}
	}
	private ConcurrentDictionary<TagModel, IPooledPredictor<TPredictor>> CreateStorage() {
		// Initial capacity is four slots per provider, e.g. 3 providers give 12.
		return new ConcurrentDictionary<TagModel, IPooledPredictor<TPredictor>>(Environment.ProcessorCount, factory.GetProviders().Length * 4);
	}
	/// <summary>
	/// An entry counts as valid only if it implements IVersionedPredictor, its Version equals the
	/// registry's current options version, and IsAlive returns true.
	/// </summary>
	private bool IsValid(IPooledPredictor<TPredictor> predictor) {
		if (predictor is IVersionedPredictor versioned && versioned.Version == factory.GetOptionsVersion()) {
			return versioned.IsAlive();
		}
		return false;
	}
}
