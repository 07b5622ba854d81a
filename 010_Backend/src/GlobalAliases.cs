// Names 010's callers use for classes that stand elsewhere under their readable names.
// The performance modes of api/startup are the CPU-limit levels of 041 (CpuLimitHelper).
global using PerformanceModes = VeltaZa.FileSystem.PerformanceMode;
