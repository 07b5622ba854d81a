// Build-wide aliases of part 047 (Priravio.Data.Json): obfuscated names used by callers for the readable classes of this part.
global using JsonDefaultContractResolver = Priravio.Json.ConfigurableContractResolver;
global using eval_anh = global::gh_eval_bj6;
global using eval_ani = global::gh_eval_bj7;
global using eval_ajf = global::gh_eval_wv;
global using eval_ajh = global::ReflectionExtensions;
