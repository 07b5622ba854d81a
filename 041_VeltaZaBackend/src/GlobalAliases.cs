// Names 041's callers use for classes that stand elsewhere under their readable names.
global using CpuLimit = CpuLimitHelper;
// The performance mode: its state (gh_eval_ow) kept by the store gh_eval_ox in tz_PerformanceSetting (VeltaZa.FileSystem.gh_eval_ou), the state
// handler gh_eval_gg (the IPerformanceModeManager the startup routes take) and the action it dispatches (VolumeSourceReference).
global using gh_eval_ow = VeltaZa.Ddd.BasicLibrary.Vmd.Setting.gh_eval_ow;
global using gh_eval_gg = VeltaZa.Backend.Service.Music.Eval.gh_eval_gg;
// The queued PaddleOCR engine (OCR/QueuedPaddleOcrEngine.cs): the engine the test controller releases (IPaddleOcrEngine),
// initialized with the resource folder (NamedValue), its concurrency from the current performance profile (gh_eval_oy).
global using IOcrEngine = global::IPaddleOcrEngine;
global using ResourceDirectory = global::NamedValue;
global using PerformanceSettings = global::gh_eval_oy;
global using DatabaseMigrationEntity = MigrationModel;
global using gh_eval_g1 = VeltaZa.Common.gh_eval_g1;
global using gh_eval_gz = VeltaZa.Common.gh_eval_gz;
// The modules' dependency attribute as BackendServicesModule and BackendStartupModule name it.
global using gh_eval_cb = VeltaZa.QueryLanguage.gh_eval_cb;
global using gh_eval_cc = VeltaZa.QueryLanguage.gh_eval_cc;
// The sources of the background tasks run after the start (041 Tasks/TaskContracts.cs).
// The platform the program runs on (RuntimePlatform.cs, read by VolumeHelper for path separators).
