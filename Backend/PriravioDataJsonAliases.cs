// Build-wide aliases of part 047 (Priravio.Data.Json): obfuscated names used by callers for the readable classes of this part.
global using JsonDefaultContractResolver = Priravio.Json.ConfigurableContractResolver;
