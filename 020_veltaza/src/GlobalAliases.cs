// Build-wide aliases of part 020 (veltaza): obfuscated names used by callers for the readable classes of this part.
global using TaskKey = VeltaZa.Core.TaskIdentifier;
global using gh_eval_bd8 = VeltaZa.Chronicle.Auth.gh_eval_bd8;
global using TaskOptions = VeltaZa.Backend.TaskOptions;
// The background tasks under their readable names (the change scan manager's).
global using ITaskOperation = global::gh_eval_be8;
global using ITaskRestoreContext = global::gh_eval_abb;
global using TaskRestoreOptions = VeltaZa.BackgroundTaskOwner;
global using LogTextInfo = VeltaZa.Core.TaskName;
