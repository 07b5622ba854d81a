/*
 * Reads a key from an MVC value provider and converts its first value to a target type, given
 * either generically or as a Type. Each path tries a TryParse extension on the string first and
 * falls back to Convert.ChangeType. Any conversion exception is caught and reported as false.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using System;

namespace Priravio.AspNetCore.Mvc.ModelBinding;

static class ValueProviderExtensions
{
    public static bool TryGetValue<T>(this IValueProvider vp, string key, out T convertedValue)
    {
        if (vp == null)
            throw new ArgumentNullException(nameof(vp));
        if (key == null)
            throw new ArgumentNullException(nameof(key));

        convertedValue = default(T);
        var value = vp.GetValue(key);
        return value.TryGetValue<T>(key, out convertedValue);
    }

    public static bool TryGetValue<T>(this ValueProviderResult value, string key, out T convertedValue)
    {
        convertedValue = default(T);
        // A missing key yields an empty result, so the output stays default and false is returned.
        if (value.Values.Count == 0)
        {
            return false;
        }

        var firstValue = value.FirstValue;
        // A null first value skips parsing. ChangeType then gives null for a reference type, while
        // for a value type it throws and the catch returns false.
        if (firstValue == null)
            return TryConvert(firstValue, out convertedValue);

        static bool TryConvert(object @object, out T value)
        {
            try
            {
                value = (T)Convert.ChangeType(@object, typeof(T));
                return true;
            }
            catch
            {
                // Convert failed, do nothing
                value = default(T);
                return false;
            }
        }

        if (firstValue.TryParse(out convertedValue))
            return true;

        return TryConvert(firstValue, out convertedValue);
    }

    /// <summary>
    /// Runs the same lookup with a runtime Type, boxing the bool result as the returned object.
    /// </summary>
    public static object TryGetValue(this IValueProvider vp, Type type, string key, out object convertedValue)
    {
        convertedValue = null;
        var value = vp.GetValue(key);
        return TryGetValue(value, type, key, out convertedValue);
    }

    public static bool TryGetValue(this ValueProviderResult value, Type type, string key, out object convertedValue)
    {
        convertedValue = null;
        if (value.Values.Count == 0)
        {
            return false;
        }

        var firstValue = value.FirstValue;
        if (firstValue == null)
            return TryConvert(type, firstValue, out convertedValue);

        var firstValueStr = firstValue;

        static bool TryConvert(Type type, object @object, out object convertedValue)
        {
            try
            {
                convertedValue = Convert.ChangeType(@object, type);
                return true;
            }
            catch
            {
                convertedValue = null;
                return false;
            }
        }

        if (type.TryParse(firstValueStr, out convertedValue))
            return true;

        // Reached only for a non-null string that TryParse did not accept, and ChangeType may
        // still succeed, for instance through IConvertible.
        return TryConvert(type, @firstValueStr, out convertedValue);
    }
}
