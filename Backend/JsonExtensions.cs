/*
 * Turns objects into JSON strings and back through Json.NET, using shared serializer settings held
 * in the nested Settings class. Most serializing helpers return null for a null input rather than
 * writing "null", and pass either DefaultSettings, IsoDateResolverSettings or settings supplied by
 * the caller. Because DefaultSettings and the resolver settings are settable static properties,
 * assigning a new value changes the output of every helper that reads them from then on.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Priravio.Data;

internal static class JsonExtensions
{
    /// <summary>
    /// Writes camel-cased names with ISO dates through IsoDateResolverSettings, unlike ToJson and
    /// ObjectToJson, which read DefaultSettings.
    /// </summary>
    public static string ToResolverJson(this object value)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, JsonExtensions.Settings.IsoDateResolverSettings);
    }

    /// <summary>
    /// For a non-nullable struct the null check never matches, so a value is always serialized; a
    /// Nullable&lt;T&gt; with no value returns null.
    /// </summary>
    public static string ToJson<T>(this T value)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, JsonExtensions.Settings.DefaultSettings);
    }

    public static string ToJson<T>(this T value, JsonSerializerSettings settings)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, settings);
    }

    /// <summary>
    /// The fresh settings here and in ToIndentedJson skip the shared resolver and keep Json.NET's
    /// default reference loop handling, so a self-referencing object throws instead of having the
    /// loop dropped.
    /// </summary>
    public static string ToJson<T>(this T value, Formatting formatting)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, new JsonSerializerSettings()
        {
            Formatting = formatting
        });
    }

    public static string ToIndentedJson<T>(this T value)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, new JsonSerializerSettings()
        {
            Formatting = Formatting.Indented
        });
    }

    public static string ObjectToJson(this object value)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, JsonExtensions.Settings.DefaultSettings);
    }

    public static string ObjectToJson(this object value, JsonSerializerSettings settings)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, settings);
    }

    /// <summary>
    /// Gives the same result as ObjectToJson(value), but is called as a plain static method rather
    /// than as an extension.
    /// </summary>
    public static string Serialize(object value)
    {
        if (value == null)
        {
            return null;
        }

        return JsonConvert.SerializeObject(value, JsonExtensions.Settings.DefaultSettings);
    }

    /// <summary>
    /// A null string yields default(T), such as 0 for int or null for a class; no settings from
    /// Settings are applied.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        if (json == null)
        {
            return default(T);
        }

        return JsonConvert.DeserializeObject<T>(json);
    }

    public static object Deserialize(string json)
    {
        if (json == null)
        {
            return null;
        }

        return JsonConvert.DeserializeObject(json);
    }

    /// <summary>
    /// Unlike the overloads above, these two do not check for null and hand the string straight to
    /// Json.NET.
    /// </summary>
    public static object Deserialize(string json, JsonSerializerSettings settings)
    {
        return JsonConvert.DeserializeObject(json, null, settings);
    }

    public static object Deserialize(string json, Type type)
    {
        return JsonConvert.DeserializeObject(json, type, (JsonSerializerSettings)null);
    }

    /// <summary>
    /// The static constructor fills every field and property before first use.
    /// </summary>
    public static class Settings
    {
        public static readonly JsonProxyContractResolver Resolver;
        public static readonly CamelCasePropertyNamesContractResolver CamelCaseResolver;
        public static readonly JsonSerializerSettings StandardSettings;

        public static JsonSerializerSettings DefaultSettings { get; set; }

        public static FluentJsonSerializerSettings ResolverSettings { get; set; }

        public static FluentJsonSerializerSettings IsoDateResolverSettings { get; set; }

        /// <summary>
        /// Each call builds a new instance, so a caller can change its copy without touching
        /// DefaultSettings.
        /// </summary>
        public static FluentJsonSerializerSettings CreateDefaultSettings()
        {
            return new FluentJsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = Resolver,
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            };
        }

        static Settings()
        {
            // Resolver has to be assigned before CreateDefaultSettings runs, or DefaultSettings
            // would hold a null contract resolver.
            Resolver = new JsonProxyContractResolver();
            CamelCaseResolver = new CamelCasePropertyNamesContractResolver();
            StandardSettings = new JsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                ContractResolver = Resolver,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            DefaultSettings = CreateDefaultSettings();
            // Same camel-case resolver as IsoDateResolverSettings, but dates go through the
            // UnixDateTime converter instead of the ISO one.
            ResolverSettings = new FluentJsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new CamelCaseContractResolver()
            }
            .AddConverter(DataJsonConverters.eval_a.UnixDateTime);
            IsoDateResolverSettings = new FluentJsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new CamelCaseContractResolver(),
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            }
            .AddConverter(DataJsonConverters.eval_a.IsoDateTime);
        }
    }
}
