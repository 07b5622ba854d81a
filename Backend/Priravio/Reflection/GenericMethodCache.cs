/*
 * Caches the closed forms of one generic method definition, one per type argument, so
 * MakeGenericMethod normally runs once for each type. Construction errors are rethrown as
 * InvalidOperationException naming the declaring type, the method and the type argument.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Priravio.Reflection;

internal class GenericMethodCache
{

    private readonly ConcurrentDictionary<Type, MethodInfo> _cache = new ConcurrentDictionary<Type, MethodInfo>();

    private MethodInfo _genericMethod;

    public GenericMethodCache(MethodInfo genericMethod)
    {
        if (genericMethod == null)
        {
            throw new ArgumentNullException("genericMethod");
        }
        _genericMethod = genericMethod;
    }

    public MethodInfo GetMethod(Type typeArgument)
    {
        // The Count check skips the dictionary lookup while the cache is still empty.
        if (_cache.Count != 0 && _cache.TryGetValue(typeArgument, out MethodInfo method))
        {
            return method;
        }
        try
        {
            method = _genericMethod.MakeGenericMethod(typeArgument);
        }
        catch (Exception ex)
        {
            throw new InvalidOperationException($"Error MakeGenericMethod  method {_genericMethod?.DeclaringType?.FullName}.{_genericMethod?.Name}<{typeArgument.FullName}> ,{ex.Message}", ex);
        }
        // Concurrent callers may both build the method. The indexer simply overwrites with an
        // equivalent MethodInfo.
        _cache[typeArgument] = method;
        return method;
    }
}
