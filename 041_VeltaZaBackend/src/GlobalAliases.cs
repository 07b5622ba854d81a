// Names 041's callers use for classes that stand elsewhere under their readable names.
global using CpuLimit = CpuLimitHelper;
global using gh_eval_go = DrasaTec.Backend.Application.Host.TaskErrorAuditLog;
global using gh_eval_cj = WebAppManager;
global using DatabaseMigrationEntity = MigrationModel;
global using gh_eval_vz = VeltaZa.Backend.Startup.HomeDirectoryProvider;
global using gh_eval_abo = global::DictionaryExtensions;
global using gh_eval_nd = global::HubMessenger;
global using gh_eval_g0 = VeltaZa.Common.LoggerExtension;
global using gh_eval_g1 = VeltaZa.Common.gh_eval_g1;
global using gh_eval_g2 = VeltaZa.Common.BackgroundTaskNotifyMethods;
global using gh_eval_g3 = VeltaZa.Common.BackgroundTaskNotifyEvent;
global using gh_eval_g4 = VeltaZa.Common.BackgroundTaskNotifyEventHandler;
global using gh_eval_gz = VeltaZa.Common.gh_eval_gz;
