/*
 * Holds one open generic method and hands out its closed form for each type argument. Each closed
 * form is built with MakeGenericMethod on first request and kept in a concurrent dictionary for
 * later calls.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace Priravio.Core.Extensions;

internal class GenericMethodCache
{
    private readonly ConcurrentDictionary<Type, MethodInfo> cache = new ConcurrentDictionary<Type, MethodInfo>();

    private MethodInfo genericMethod;

    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="genericMethod"></param>
    public GenericMethodCache(MethodInfo genericMethod)
    {
        if (genericMethod == null)
        {
            throw new ArgumentNullException("genericMethod");
        }

        this.genericMethod = genericMethod;
    }

    /// <summary>
    /// 根据类型获取相应的泛型化的句柄
    /// </summary>
    /// <param name="genericArgType">泛型类型</param>
    /// <returns></returns>
    public MethodInfo GetGenericMethod(Type genericArgType)
    {
        // The Count check skips the lookup while the cache is empty. There is no lock, so two
        // threads asking for the same new type may both build it, and the later write wins.
        if (cache.Count != 0 && cache.TryGetValue(genericArgType, out var value))
        {
            return value;
        }

        try
        {
            value = genericMethod.MakeGenericMethod(genericArgType);
        }
        catch (Exception ex)
        {
            // Failures, such as a method that is not a generic definition or a violated
            // constraint, are rewrapped with the method and argument names. Nothing is cached in
            // that case.
            throw new InvalidOperationException($"Error MakeGenericMethod  method {genericMethod?.DeclaringType?.FullName}.{genericMethod?.Name}<{genericArgType.FullName}> ,{ex.Message}", ex);
        }

        cache[genericArgType] = value;
        return value;
    }
}
