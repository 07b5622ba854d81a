// Names 041's callers use for classes that stand elsewhere under their readable names.
global using CpuLimit = CpuLimitHelper;
// The performance mode: its state (PerformanceSettingState) kept by the store PerformanceSettingStore in tz_PerformanceSetting (VeltaZa.FileSystem.gh_eval_ou), the state
// handler PerformanceModeManager (the IPerformanceModeManager the startup routes take) and the action it dispatches (VolumeSourceReference).
// The queued PaddleOCR engine (OCR/QueuedPaddleOcrEngine.cs): the engine the test controller releases (IPaddleOcrEngine),
// initialized with the resource folder (NamedValue), its concurrency from the current performance profile (PerformanceSettings).
global using IOcrEngine = global::IPaddleOcrEngine;
global using ResourceDirectory = global::NamedValue;
global using DatabaseMigrationEntity = MigrationModel;
// The modules' dependency attribute as BackendServicesModule and BackendStartupModule name it.
// The sources of the background tasks run after the start (041 Tasks/TaskContracts.cs).
// The platform the program runs on (RuntimePlatform.cs, read by VolumeHelper for path separators).
