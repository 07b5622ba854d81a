/*
 * Adds null-tolerant lookup, get-or-add and copy helpers to generic and non-generic dictionaries.
 * The lookups return a supplied or type default instead of throwing when the key is absent. The
 * non-generic lookups first try to pattern-match the dictionary to a few typed shapes so they can
 * use TryGetValue, and otherwise fall back to Contains plus the indexer. The int-returning
 * overloads turn a stored value of any type into an Int32 by parsing its ToString text. Every
 * ValueOrDefault and GetOrDefault overload either forwards to a GetValue overload or repeats its
 * body.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal static class DictionaryExtensions
{
    /// <summary>
    /// Shallow copy: keys and values are shared with the source. The copy uses the default equality
    /// comparer, so a source built with a case-insensitive comparer yields a case-sensitive clone.
    /// </summary>
    public static Dictionary<T, T1> Clone<T, T1>(this Dictionary<T, T1> dictionary)
    {
        if (dictionary is null)
            throw new ArgumentNullException(nameof(dictionary));

        return new Dictionary<T, T1>(dictionary);
    }

    /// <summary>
    /// Calls the factory only on a miss and stores whatever it returns, including null, so a later
    /// call with the same key finds that value and skips the factory.
    /// </summary>
    public static T1 GetOrAdd<T, T1>(this Dictionary<T, T1> dictionary, T key, Func<T, T1> factory)
    {
        if (dictionary is null)
            throw new ArgumentNullException(nameof(dictionary));
        if (factory is null)
            throw new ArgumentNullException(nameof(factory));

        if (dictionary.TryGetValue(key, out var value))
        {
            return value;
        }

        dictionary[key] = value = factory(key);

        return value;
    }

    /// <summary>
    /// Adapts a parameterless factory to the keyed overload, which does the dictionary null check.
    /// </summary>
    public static T1 GetOrAdd<T, T1>(this Dictionary<T, T1> dictionary, T key, Func<T1> factory)
    {
        if (factory is null)
            throw new ArgumentNullException(nameof(factory));

        return dictionary.GetOrAdd(key, _ => factory());
    }

    /// <summary>
    /// Matches the dictionary against typed interfaces so a missing key gives null through
    /// TryGetValue. Other dictionaries go through Contains and then the indexer. A null dictionary
    /// gives null.
    /// </summary>
    public static object GetValue(this IDictionary dictionary, object key)
    {
        return dictionary switch
        {
            null => null,
            IDictionary<string, string> stringStringDictionary when key is String => GetValue<String, String>(stringStringDictionary, (String)key),
            IDictionary<String, Object> stringObjectDictionary when key is String => GetValue<String, Object>(stringObjectDictionary, (String)key),
            IDictionary<object, object> objectObjectDictionary when key is not String && key != null => GetValue<object, object>(objectObjectDictionary, key),
            _ when !dictionary.Contains(key) => null,
            _ => dictionary[key]
        };
    }

    /// <summary>
    /// Same dispatch as above, with defaultValue returned on a miss. A null dictionary still gives
    /// null, not defaultValue. The string/string arm also needs a string default. Example: a
    /// Dictionary&lt;string,string&gt; with default 5 matches none of the typed arms and reaches
    /// the Contains fallback, which still returns 5 on a miss.
    /// </summary>
    public static object GetValue(this IDictionary dictionary, object key, object defaultValue)
    {
        return dictionary switch
        {
            null => null,
            IDictionary<string, string> stringStringDictionary when key is String && defaultValue is string => GetValue<String, String>(stringStringDictionary, (String)key, (String)defaultValue),
            IDictionary<String, Object> stringObjectDictionary when key is String => GetValue<String, Object>(stringObjectDictionary, (String)key, defaultValue),
            IDictionary<object, object> objectObjectDictionary when key is not String && key != null => GetValue<object, object>(objectObjectDictionary, key, defaultValue),
            _ when !dictionary.Contains(key) => defaultValue,
            _ => dictionary[key]
        };
    }

    /// <summary>
    /// Gives default(TValue) both for a null dictionary and for a missing key, so callers can't
    /// tell them apart. A stored default value looks the same too.
    /// </summary>
    public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
        if (dictionary == null)
            return default;

        if (!dictionary.TryGetValue(key, out var value))
            return default;

        return value;
    }

    /// <summary>
    /// Returns defaultValue for a null dictionary or a missing key. A stored value, even null, is
    /// returned as is.
    /// </summary>
    public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
        if (dictionary == null)
            return defaultValue;

        if (!dictionary.TryGetValue(key, out var value))
            return defaultValue;

        return value;
    }

    public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
    {
        if (dictionary == null)
            return defaultValue;

        if (!dictionary.TryGetValue(key, out var value))
            return defaultValue;

        return value;
    }

    /// <summary>
    /// Converts whatever is stored to int through its text form. Each failure path returns
    /// defaultValue: missing key, null value, null or empty text, or text that Int32.TryParse
    /// rejects. Example: "42" gives 42, while "4.5" and "3000000000" (overflow) both give
    /// defaultValue.
    /// </summary>
    public static int GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
    {
        TValue value;
        String stringValue;

        if (!dictionary.TryGetValue(key, out value))
        {
            return defaultValue;
        }

        if (value == null)
        {
            return defaultValue;
        }

        stringValue = value.ToString();

        if (stringValue == null)
        {
            return defaultValue;
        }

        if (stringValue.Length == 0)
        {
            return defaultValue;
        }

        // TryParse uses the current culture and integer number style, so surrounding whitespace
        // and a leading sign are accepted.
        if (!Int32.TryParse(stringValue, out Int32 intValue))
        {
            return defaultValue;
        }

        return intValue;
    }

    /// <summary>
    /// Same conversion as the IDictionary int overload, declared for the concrete Dictionary type.
    /// </summary>
    public static int GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
    {
        TValue value;
        String stringValue;

        if (!dictionary.TryGetValue(key, out value))
        {
            return defaultValue;
        }

        if (value == null)
        {
            return defaultValue;
        }

        stringValue = value.ToString();

        if (stringValue == null)
        {
            return defaultValue;
        }

        if (stringValue.Length == 0)
        {
            return defaultValue;
        }

        if (!Int32.TryParse(stringValue, out Int32 intValue))
        {
            return defaultValue;
        }

        return intValue;
    }

    /// <summary>
    /// Thin aliases that forward to the GetValue overload with the same parameter shape.
    /// </summary>
    public static TValue GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
        dictionary.GetValue(key);

    public static object ValueOrDefault(this IDictionary dictionary, object key) =>
        dictionary.GetValue(key);

    public static object ValueOrDefault(this IDictionary dictionary, object key, object defaultValue) =>
        dictionary.GetValue(key, defaultValue);

    public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) =>
        dictionary.GetValue(key);

    public static TValue ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
        dictionary.GetValue(key, defaultValue);

    public static TValue ValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) =>
        dictionary.GetValue(key, defaultValue);

    /// <summary>
    /// Repeats the int-parsing body of GetValue rather than calling it. A change to the conversion
    /// rules must be made in all four int overloads.
    /// </summary>
    public static int ValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
    {
        TValue value;
        String stringValue;

        if (!dictionary.TryGetValue(key, out value))
        {
            return defaultValue;
        }

        if (value == null)
        {
            return defaultValue;
        }

        stringValue = value.ToString();

        if (stringValue == null)
        {
            return defaultValue;
        }

        if (stringValue.Length == 0)
        {
            return defaultValue;
        }

        if (!Int32.TryParse(stringValue, out Int32 intValue))
        {
            return defaultValue;
        }

        return intValue;
    }

    /// <summary>
    /// Concrete-Dictionary copy of the int conversion above, with the same fallbacks to
    /// defaultValue.
    /// </summary>
    public static int ValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
    {
        TValue value;
        String stringValue;

        if (!dictionary.TryGetValue(key, out value))
        {
            return defaultValue;
        }

        if (value == null)
        {
            return defaultValue;
        }

        stringValue = value.ToString();

        if (stringValue == null)
        {
            return defaultValue;
        }

        if (stringValue.Length == 0)
        {
            return defaultValue;
        }

        if (!Int32.TryParse(stringValue, out Int32 intValue))
        {
            return defaultValue;
        }

        return intValue;
    }
}
