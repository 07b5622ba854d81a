// Build-wide aliases of part 027 (Priravio.Data): obfuscated names used by callers for the readable classes of this part.
global using gh_eval_acj = global::IRepository;
global using gh_eval_acn = global::IResettable;
global using gh_eval_acq = Priravio.Data.Query.QueryParameter;
global using gh_eval_acr = global::WhereClauseGroup;
global using gh_eval_ach = global::EntityNotFoundException;
