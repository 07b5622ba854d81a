// Build-wide aliases of part 016 (Pending): obfuscated names used by callers for the readable classes of this part.
// The startup phases: the readable interfaces take the phase context (gh_eval_abb), which their decompiled signatures name
// UnhandledAsyncException.
global using UnhandledAsyncException = gh_eval_abb;
global using gh_eval_bgq = Priravio.Startup.Init.IPreInit;
global using gh_eval_bgp = Priravio.Startup.Init.IInit;
global using gh_eval_bgs = Priravio.Startup.Init.IPostInit;
