// Names 041's callers use for classes that stand elsewhere under their readable names.
global using CpuLimit = CpuLimitHelper;
global using gh_eval_go = DrasaTec.Backend.Application.Host.TaskErrorAuditLog;
global using gh_eval_cj = WebAppManager;
global using DatabaseMigrationEntity = MigrationModel;
