// Build-wide aliases of part 020 (veltaza): obfuscated names used by callers for the readable classes of this part.
global using TaskKey = VeltaZa.Core.TaskIdentifier;
global using TaskOptions = VeltaZa.Backend.TaskOptions;
// The background tasks under their readable names (the change scan manager's).
global using ITaskRestoreContext = global::IServiceScopeContext;
global using TaskRestoreOptions = VeltaZa.BackgroundTaskOwner;
global using LogTextInfo = VeltaZa.Core.TaskName;
