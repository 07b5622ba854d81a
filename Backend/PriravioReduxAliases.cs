// Build-wide aliases of part 021 (Priravio.Redux): obfuscated names used by callers for the readable classes of this part.
global using LCU.State.API.Priravio;
global using DispatchOptions = Priravio.Redux.IDispatcher;
global using ActionHandlerBase = global::IActionHandler;
