/*
 * Reads the first value stored under a key in an MVC value provider and converts it to a target
 * type, given either as a generic argument or as a Type. Each path tries DefaultConverter first
 * and falls back to Convert.ChangeType. Conversion failures come back as false rather than as
 * exceptions.
 */
using System;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Primitives;


internal static class ValueProviderExtensions
{

    public static bool TryGet<T>(this IValueProvider vp, string key, out T value)
    {
        if (vp == null)
        {
            throw new ArgumentNullException("vp");
        }
        if (key == null)
        {
            throw new ArgumentNullException("key");
        }
        value = default(T);
        ValueProviderResult result = vp.GetValue(key);
        // When the key is absent, the result has no values, so this returns false with value left
        // at default(T).
        return TryGet(result, key, out value);
    }

    public static bool TryGet<T>(this ValueProviderResult result, string key, out T value)
    {
        value = default(T);
        StringValues values = result.Values;
        if (values.Count == 0)
        {
            return false;
        }
        // A null first value skips DefaultConverter, and ChangeType then yields null for reference
        // types or throws for value types.
        string text = result.FirstValue;
        if (text != null && DefaultConverter.TryConvert<T>(text, out value))
        {
            return true;
        }
        // Any conversion exception becomes false; for example, "abc" to int throws a
        // FormatException here.
        try
        {
            value = (T)Convert.ChangeType(text, TypeInfoCache<T>.TargetType);
            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Unlike the generic overload, this does not check its arguments, and the boolean outcome
    /// comes back boxed.
    /// </summary>
    public static object TryGet(this IValueProvider vp, Type type, string key, out object value)
    {
        value = null;
        ValueProviderResult result = vp.GetValue(key);
        return TryGet(result, type, key, out value);
    }

    public static bool TryGet(this ValueProviderResult result, Type type, string key, out object value)
    {
        value = null;
        StringValues values = result.Values;
        if (values.Count == 0)
        {
            return false;
        }
        string text = result.FirstValue;
        if (text != null && DefaultConverter.TryConvert(type, text, out value))
        {
            return true;
        }
        try
        {
            value = Convert.ChangeType(text, type);
            return true;
        }
        catch
        {
            return false;
        }
    }
}
