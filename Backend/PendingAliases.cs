// Build-wide aliases of part 016 (Pending): obfuscated names used by callers for the readable classes of this part.
// The startup phases: the readable interfaces take the phase context (IServiceScopeContext), which their decompiled signatures name
// UnhandledAsyncException.
global using UnhandledAsyncException = IServiceScopeContext;
