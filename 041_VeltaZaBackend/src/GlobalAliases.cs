// Names 041's callers use for classes that stand elsewhere under their readable names.
global using CpuLimit = CpuLimitHelper;
// The performance mode: its state (gh_eval_ow) kept by the store gh_eval_ox in tz_PerformanceSetting (VeltaZa.FileSystem.gh_eval_ou), the state
// handler gh_eval_gg (the IPerformanceModeManager the startup routes take) and the action it dispatches (gh_eval_or).
global using gh_eval_gh = CpuLimitHelper;
global using gh_eval_ow = VeltaZa.Ddd.BasicLibrary.Vmd.Setting.gh_eval_ow;
global using gh_eval_gg = VeltaZa.Backend.Service.Music.Eval.gh_eval_gg;
global using gh_eval_b8 = VeltaZa.Backend.Startup.IPerformanceModeManager;
global using gh_eval_or = VeltaZa.Backend.Backend.Adapter.DataSource.VolumeSource.VolumeSourceReference;
// The queued PaddleOCR engine (OCR/QueuedPaddleOcrEngine.cs): the engine the test controller releases (IPaddleOcrEngine),
// initialized with the resource folder (gh_eval_anb), its concurrency from the current performance profile (gh_eval_oy).
global using IOcrEngine = global::IPaddleOcrEngine;
global using ResourceDirectory = global::NamedValue;
global using PerformanceSettings = global::gh_eval_oy;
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
// The modules' dependency attribute as BackendServicesModule and BackendStartupModule name it.
global using gh_eval_xw = Priravio.Utilities.DependsOnAttribute;
global using gh_eval_cb = VeltaZa.QueryLanguage.gh_eval_cb;
global using gh_eval_cc = VeltaZa.QueryLanguage.gh_eval_cc;
// The sources of the background tasks run after the start (041 Tasks/TaskContracts.cs).
global using gh_eval_ob = global::IEntrySource;
// The platform the program runs on (gh_eval_nm.cs, read by VolumeHelper for path separators).
global using gh_eval_nm = gh.RuntimePlatform;
