/*
 * Keeps at most one metadata payload per type key, where the key is the generic type argument used
 * to store it. Add creates and registers a new instance, Set inserts or replaces one, and Get
 * looks one up under the same key. Dispose releases the stored payloads that implement
 * IDisposable.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace VeltaZa.Backend;

public sealed class FileResolveMetadata : IDisposable
{
    private readonly Dictionary<Type, IFileResolveMetadataPayload> _payloads = new Dictionary<Type, IFileResolveMetadataPayload>();

    public IEnumerable<IFileResolveMetadataPayload> Payloads => _payloads.Values;

    public int TotalSize
    {
        get
        {
            if (_payloads.Count != 0)
            {
                // The sum is checked, so a total above int.MaxValue throws OverflowException.
                return _payloads.Values.Sum(payload => payload.Size);
            }

            return 0;
        }
    }

    public TPayload? Get<TPayload>() where TPayload : class, IFileResolveMetadataPayload
    {
        if (_payloads.TryGetValue(typeof(TPayload), out var payload))
        {
            // This cast cannot fail, because Add and Set only store a value under a type it is
            // assignable to.
            return (TPayload)payload;
        }

        return default;
    }

    public TPayload Add<TPayload>() where TPayload : class, IFileResolveMetadataPayload, new()
    {
        if (_payloads.ContainsKey(typeof(TPayload)))
        {
            throw new InvalidOperationException("File resolve metadata payload '" + typeof(TPayload).FullName + "' already exists.");
        }

        var payload = Activator.CreateInstance<TPayload>();
        _payloads[typeof(TPayload)] = payload;
        return payload;
    }

    public void Set<TPayload>(TPayload payload) where TPayload : class, IFileResolveMetadataPayload
    {
        // The key is the compile-time type argument rather than payload.GetType(), so a payload
        // set through a base type is found only by Get of that base type; unlike Add, this
        // silently overwrites.
        _payloads[typeof(TPayload)] = payload;
    }

    public IEnumerable<IFileResolveMetadataPayload> GetAll()
    {
        return _payloads.Values;
    }

    public void Dispose()
    {
        // Disposed payloads stay in the dictionary.
        foreach (var disposable in _payloads.Values.OfType<IDisposable>())
        {
            disposable.Dispose();
        }
    }
}
