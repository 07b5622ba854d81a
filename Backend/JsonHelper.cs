/*
 * Wraps Json.NET so callers serialize and deserialize through a few shared setting sets. Each
 * serialize method returns null for a null value. Otherwise it passes the value to JsonConvert
 * with settings from the nested Defaults class, settings the caller supplies, or fresh settings
 * holding only a formatting choice. Defaults builds its settings once in its static constructor
 * and exposes them through settable properties, so replacing one changes every later call that
 * reads it.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Priravio.Data.NHibernate;
using Priravio.Data.NHibernate.Serialization;

internal static class JsonHelper
{
    /// <summary>
    /// Uses CustomIsoDateSettings, so properties are chosen by the NHibernate strategy rather than
    /// Resolver, and dates go through the IsoDateTime converter.
    /// </summary>
    public static string SerializeCustom(object value)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, Defaults.CustomIsoDateSettings);
    }

    public static string ToJson<T>(T value)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, Defaults.SerializerSettings);
    }

    public static string Serialize<T>(T value, JsonSerializerSettings settings)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, settings);
    }

    /// <summary>
    /// Only Formatting is set here, so neither Resolver nor loop ignoring applies, and a
    /// self-referencing graph makes Json.NET throw rather than skip the loop.
    /// </summary>
    public static string Serialize<T>(T value, Formatting formatting)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, new JsonSerializerSettings
        {
            Formatting = formatting
        });
    }

    public static string SerializeIndented<T>(T value)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, new JsonSerializerSettings
        {
            Formatting = Formatting.Indented
        });
    }

    public static string ToJson(object value)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, Defaults.SerializerSettings);
    }

    public static string Serialize(object value, JsonSerializerSettings settings)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, settings);
    }

    public static string Serialize(object value)
    {
        if (value == null)
        {
            return null;
        }
        return JsonConvert.SerializeObject(value, Defaults.SerializerSettings);
    }

    /// <summary>
    /// A null string yields default(T), for example null for a class or 0 for int.
    /// </summary>
    public static T Deserialize<T>(string json)
    {
        if (json == null)
        {
            return default(T);
        }
        return JsonConvert.DeserializeObject<T>(json);
    }

    /// <summary>
    /// With no target type, Json.NET returns its own token objects, such as JObject for a JSON
    /// object, rather than a typed instance.
    /// </summary>
    public static object Deserialize(string json)
    {
        if (json == null)
        {
            return null;
        }
        return JsonConvert.DeserializeObject(json);
    }

    /// <summary>
    /// Unlike the overloads above, null json is not intercepted here. The null type gives untyped
    /// tokens as above, but with the given settings applied.
    /// </summary>
    public static object Deserialize(string json, JsonSerializerSettings settings)
    {
        return JsonConvert.DeserializeObject(json, null, settings);
    }

    public static object Deserialize(string json, Type type)
    {
        // The cast picks the overload that takes settings; null settings means Json.NET's default
        // settings are used.
        return JsonConvert.DeserializeObject(json, type, (JsonSerializerSettings)null);
    }

    public static class Defaults
    {
        public static readonly JsonNetJsonIgnorePropertiesResolver Resolver;

        public static readonly CamelCasePropertyNamesContractResolver CamelCaseResolver;

        public static readonly JsonSerializerSettings Default;

        private static JsonSerializerSettings serializerSettings;

        private static FluentJsonSerializerSettings customSettings;

        private static FluentJsonSerializerSettings customIsoDateSettings;

        public static JsonSerializerSettings SerializerSettings
        {
            get { return serializerSettings; }
            set { serializerSettings = value; }
        }

        public static FluentJsonSerializerSettings CustomSettings
        {
            get { return customSettings; }
            set { customSettings = value; }
        }

        public static FluentJsonSerializerSettings CustomIsoDateSettings
        {
            get { return customIsoDateSettings; }
            set { customIsoDateSettings = value; }
        }

        /// <summary>
        /// Each call returns a new instance, but every instance shares the single Resolver object.
        /// </summary>
        public static FluentJsonSerializerSettings CreateSettings()
        {
            return new FluentJsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = Resolver,
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            };
        }

        static Defaults()
        {
            // Resolver must be assigned before CreateSettings runs below, or the settings built
            // there would capture a null ContractResolver.
            Resolver = new JsonNetJsonIgnorePropertiesResolver();
            CamelCaseResolver = new CamelCasePropertyNamesContractResolver();
            // Matches the CreateSettings output except for MissingMemberHandling.Ignore, which
            // lets deserialization skip JSON members that have no matching property.
            Default = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Formatting = Formatting.None,
                DateFormatHandling = DateFormatHandling.IsoDateFormat,
                ContractResolver = Resolver,
                MissingMemberHandling = MissingMemberHandling.Ignore
            };
            serializerSettings = CreateSettings();
            // Each custom set gets its own strategy instance, and AddConverter's return value is
            // what gets stored.
            customSettings = new FluentJsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new NHibernateJsonSerializationStrategy()
            }.AddConverter(DataJsonConverters.eval_a.UnixDateTime);
            // Differs from customSettings only in using the IsoDateTime converter and ISO date
            // handling.
            customIsoDateSettings = new FluentJsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new NHibernateJsonSerializationStrategy(),
                DateFormatHandling = DateFormatHandling.IsoDateFormat
            }.AddConverter(DataJsonConverters.eval_a.IsoDateTime);
        }
    }
}
