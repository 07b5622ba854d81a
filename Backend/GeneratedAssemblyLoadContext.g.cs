using System;
using System.Collections;
using System.Collections.Generic;

internal static class DictionaryExtensions
{
public static Dictionary<TKey, TValue> Copy<TKey, TValue>(
    this Dictionary<TKey, TValue> dictionary
) {
    if (dictionary == null) {
        throw new ArgumentNullException("dictionary");
    }

    return new Dictionary<TKey, TValue>(dictionary);
}

public static object GetValue(this System.Collections.IDictionary obj, object key) {
    if (obj == null)
        return null;
    if (key is string) {
        if (obj is System.Collections.Generic.IDictionary<string, string>)
            return ((System.Collections.Generic.IDictionary<string, string>)obj).GetValue((string)key);
        if (obj is System.Collections.Generic.IDictionary<string, object>)
            return ((System.Collections.Generic.IDictionary<string, object>)obj).GetValue((string)key);
    }
    else if (key != null && obj is System.Collections.Generic.IDictionary<object, object>)
        return ((System.Collections.Generic.IDictionary<object, object>)obj).GetValue(key);
    if (obj.Contains(key))
        return obj[key];
    return null;
}

public static object GetValue(this System.Collections.IDictionary obj, object key
    , object defaultValue)
{
    if (obj == null)
        return null;
    if (key is string) {
        if (obj is System.Collections.Generic.IDictionary<string, string> && defaultValue is string)
            return ((System.Collections.Generic.IDictionary<string, string>)obj).GetValue((string)key, (string)defaultValue);
        if (obj is System.Collections.Generic.IDictionary<string, object>)
            return ((System.Collections.Generic.IDictionary<string, object>)obj).GetValue((string)key, defaultValue);
    }
    else if (key != null && obj is System.Collections.Generic.IDictionary<object, object>)
        return ((System.Collections.Generic.IDictionary<object, object>)obj).GetValue(key, defaultValue);
    if (obj.Contains(key))
        return obj[key];
    return defaultValue;
}

public static TValue ValueOrDefault<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key) {
    if (dictionary == null) {
        return default;
    }

    TValue value;
    if (dictionary.TryGetValue(key, out value)) {
        return value;
    }
    return default;
}

public static TValue GetValue<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key) {
    if(dictionary == null) {
        return default;
    }

    TValue value;
    if(dictionary.TryGetValue(key, out value)) {
        return value;
    }
    return default;
}

public static TValue GetValue<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) {
    if (dictionary == null) {
        return defaultValue;
    }

    TValue value;
    if (dictionary.TryGetValue(key, out value)) {
        return value;
    }
    return defaultValue;
}

public static TValue GetValue<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
{
    if (dictionary == null)
    {
        return defaultValue;
    }

    TValue value;
    if (dictionary.TryGetValue(key, out value))
    {
        return value;
    }
    return defaultValue;
}

public static int GetValue<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
{
    TValue value;

    if (!dictionary.TryGetValue(key, out value))
        return defaultValue;
    if (value == null)
        return defaultValue;
    string s = value.ToString();
    if (string.IsNullOrEmpty(s))
        return defaultValue;
    int result;
    if (int.TryParse(s, out result))
        return result;
    return defaultValue;
}
public static int GetValue<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
{
    TValue value;

    if (!dictionary.TryGetValue(key, out value))
        return defaultValue;
    if (value == null)
        return defaultValue;
    string s = value.ToString();
    if (string.IsNullOrEmpty(s))
        return defaultValue;
    int result;
    if (int.TryParse(s, out result))
        return result;
    return defaultValue;
}

public static object Lookup(this System.Collections.IDictionary obj, object key) {
    if (obj == null)
        return null;
    if (key is string) {
        if (obj is System.Collections.Generic.IDictionary<string, string>)
            return ((System.Collections.Generic.IDictionary<string, string>)obj).Lookup((string)key);
        if (obj is System.Collections.Generic.IDictionary<string, object>)
            return ((System.Collections.Generic.IDictionary<string, object>)obj).Lookup((string)key);
    }
    else if (key != null && obj is System.Collections.Generic.IDictionary<object, object>)
        return ((System.Collections.Generic.IDictionary<object, object>)obj).Lookup(key);
    if (obj.Contains(key))
        return obj[key];
    return null;
}
public static object Lookup(this System.Collections.IDictionary obj, object key
    , object defaultValue)
{
    if (obj == null)
        return null;
    if (key is string) {
        if (obj is System.Collections.Generic.IDictionary<string, string> && defaultValue is string)
            return ((System.Collections.Generic.IDictionary<string, string>)obj).Lookup((string)key, (string)defaultValue);
        if (obj is System.Collections.Generic.IDictionary<string, object>)
            return ((System.Collections.Generic.IDictionary<string, object>)obj).Lookup((string)key, defaultValue);
    }
    else if (key != null && obj is System.Collections.Generic.IDictionary<object, object>)
        return ((System.Collections.Generic.IDictionary<object, object>)obj).Lookup(key, defaultValue);
    if (obj.Contains(key))
        return obj[key];
    return defaultValue;
}
public static TValue Lookup<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key) {
    if (dictionary == null) {
        return default;
    }

    TValue value;
    if (dictionary.TryGetValue(key, out value)) {
        return value;
    }
    return default;
}

public static TValue Lookup<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue) {
    if (dictionary == null) {
        return defaultValue;
    }

    TValue value;
    if (dictionary.TryGetValue(key, out value)) {
        return value;
    }
    return defaultValue;
}

public static TValue Lookup<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dictionary, TKey key, TValue defaultValue)
{
    if (dictionary == null)
    {
        return defaultValue;
    }

    TValue value;
    if (dictionary.TryGetValue(key, out value))
    {
        return value;
    }
    return defaultValue;
}
public static int Lookup<TKey, TValue>(this System.Collections.Generic.IDictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
{
    TValue value;

    if (!dictionary.TryGetValue(key, out value))
        return defaultValue;
    if (value == null)
        return defaultValue;
    string s = value.ToString();
    if (string.IsNullOrEmpty(s))
        return defaultValue;
    int result;
    if (int.TryParse(s, out result))
        return result;
    return defaultValue;
}
public static int Lookup<TKey, TValue>(this System.Collections.Generic.Dictionary<TKey, TValue> dictionary, TKey key, int defaultValue = 0)
{
    TValue value;

    if (!dictionary.TryGetValue(key, out value))
        return defaultValue;
    if (value == null)
        return defaultValue;
    string s = value.ToString();
    if (string.IsNullOrEmpty(s))
        return defaultValue;
    int result;
    if (int.TryParse(s, out result))
        return result;
    return defaultValue;
}
}
