// Build-wide aliases of part 047 (Priravio.Data.Json): obfuscated names used by callers for the readable classes of this part.
global using JsonDefaultContractResolver = Priravio.Json.ConfigurableContractResolver;
global using eval_anh = global::FluentJsonSerializerSettings;
global using eval_ani = global::DataJsonConverters;
global using eval_ajf = global::PooledStringBuilder;
global using eval_ajh = global::ReflectionExtensions;
