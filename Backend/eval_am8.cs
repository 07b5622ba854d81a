using System;
using Newtonsoft.Json;

/// <summary>
/// Deep copies of values held by JSON column types.
/// </summary>
internal static class eval_am8
{
    /// <summary>
    /// A deep copy of <paramref name="source"/>: its own <see cref="ICloneable.Clone"/> when it has one, else a JSON round trip
    /// to the same runtime type.
    /// </summary>
    public static object DeepCopy(object source)
    {
        if (source == null)
        {
            return null;
        }

        if (source is ICloneable cloneable)
        {
            return cloneable.Clone();
        }

        Type type = source.GetType();
        return JsonConvert.DeserializeObject(JsonConvert.SerializeObject(source, JsonExtensions.Settings.DefaultSettings), type, JsonExtensions.Settings.DefaultSettings);
    }
}
